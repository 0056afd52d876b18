/*
 * Small tests of core models: ImageState's fit, zoom and pan limits, and the mapping of effect
 * values to a normalized scale and back. They also cover round trips of workspaces and filter
 * identifiers, the preset storage's handling of a rename, the parsing of one catalogue effect, and
 * the rule that a group name is used once. Each class builds its object directly and needs no
 * files.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Models.Filters;
using Common.Core.Models.Image;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using PListNet.Nodes;
using Xunit;

namespace Tests
{
    public class ImageStateTests
    {
        /// <summary>
        /// InitImageState takes the image's pixel size and LoadMode the size of the grid showing
        /// it. The state needs both before any zoom is read.
        /// </summary>
        private static ImageState FitIn(int width, int height, double gridWidth, double gridHeight)
        {
            var state = new ImageState();
            state.InitImageState(new System.Drawing.Size(width, height));
            state.LoadMode(new Size(gridWidth, gridHeight), false);
            return state;
        }

        [Fact]
        public void ZoomingToOneHundredPercentShowsTheCentreAndPanningStopsAtTheEdges()
        {
            // The image is larger than the grid both ways, so fitting needs a scale below 1, and a
            // fitted image cannot be panned.
            var state = FitIn(4000, 3000, 1080, 1160);
            Assert.True(state.GetFitToScreenScale() < 1);
            Assert.Equal(ZoomModeEnum.Fit, state.GetDefaultZoomMode());
            Assert.False(state.IsCanMoveImage());

            // At 100% the visible rect is centred on the image's middle, 2000 by 1500, within a
            // pixel to allow for rounding.
            state.ZoomScaleChange(1);
            var visible = state.GetVisibleImageRect();
            Assert.InRange(visible.X + visible.Width / 2, 1999, 2001);
            Assert.InRange(visible.Y + visible.Height / 2, 1499, 1501);
            Assert.True(state.IsCanMoveImage());

            // A move far larger than the image is clamped, so the visible rect stops at the
            // top-left corner.
            state.MoveImage(new Vector(100000, 100000), new Point());
            visible = state.GetVisibleImageRect();
            Assert.Equal(0, visible.X);
            Assert.Equal(0, visible.Y);
        }
    }

    public class EffectNormalizationTests
    {
        /// <summary>
        /// The range is 0 to 100 with a default of 20. Identity converters keep UI and model values
        /// equal, so only the normalization is tested.
        /// </summary>
        private static NormalizedEffectDTO Effect(double value, bool nonLinear)
        {
            return new NormalizedEffectDTO(new EffectDTO
            {
                MinValue = 0, MaxValue = 100, Default = 20, Value = value, IsNonLinearForRaw = nonLinear,
                ConverterToUI = (v, e) => v, ConverterToModel = (v, e) => v
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ANormalizedValueTurnsBackIntoTheValueAgainstTheSameDefault(bool nonLinear)
        {
            var effect = Effect(60, nonLinear);
            // The default normalizes to 0 in both linear and non-linear modes.
            Assert.Equal(0, EffectDTONormalizeValueHelper.NormalizeValue(Effect(20, nonLinear)), 6);

            effect.NormalizedValue = EffectDTONormalizeValueHelper.NormalizeValue(effect);
            // Normalizing and then denormalizing against the same default gives 60 back, to six
            // decimals.
            Assert.Equal(60, EffectDTONormalizeValueHelper.DenormalizeValue(effect), 6);
        }

        [Fact]
        public void ANormalizedValueCarriesOverRelativeToAnotherImagesDefault()
        {
            var effect = Effect(60, false);
            // 60 with a default of 20 is 40 of the 80 between default and maximum, so 0.5. Against
            // a default of 40 that gives 40 + 0.5 × 60 = 70.
            effect.NormalizedValue = EffectDTONormalizeValueHelper.NormalizeValue(effect);

            // Halfway from the default to the maximum stays halfway for a default of 40.
            Assert.Equal(70, EffectDTONormalizeValueHelper.DenormalizeValue(effect, 40), 6);
        }
    }

    public class WorkspaceInfoTests
    {
        [Fact]
        public void AWorkspaceWrittenToAPlistNodeReadsBackTheSame()
        {
            var workspace = new WorkspaceInfo("Landscape", new List<string> { "Tone", "Vignette" });
            // The node is read back through the constructor that takes a dictionary node. The
            // Identifier survives the trip, so the node carries it.
            var read = new WorkspaceInfo(workspace.GetDictionaryNode(), true);

            Assert.Equal(workspace.Identifier, read.Identifier);
            Assert.Equal("Landscape", read.Name);
            Assert.Equal(new[] { "Tone", "Vignette" }, read.IdentifierLayers);
            Assert.True(read.Editable && read.Expanded && read.IsStandard);
        }

    }

    public class PresetStorageTests
    {
        [Fact]
        public void ALookRenamedWhileTheFavouritesAreShownKeepsItsCollectionAndTakesItsNewFile()
        {
            var storage = new StoragePresets();
            var landscape = (int)AuroraGroupPresets.Landscape;
            // The look is stored under key 1, in the Landscape group, and marked favourite.
            storage.Add(1, new FiltersGroupDTO { Uuid = "look", Name = "Old", IdGroup = landscape, IsFavorite = true, PresetFilePath = "Old.sal" });

            // The rename reads the moved file again for the group shown.
            var renamed = new FiltersGroupDTO { Uuid = "look", Name = "New", IdGroup = (int)GroupPresets.Favorite, PresetFilePath = "New.sal" };
            // UpdatePresetByUuid matches on Uuid and returns the object passed in.
            Assert.Same(renamed, storage.UpdatePresetByUuid(renamed, (int)GroupPresets.Favorite));

            // The renamed look replaces the old one in Landscape even though its own IdGroup says
            // Favorite. It also replaces it in Favorites and under key 1.
            Assert.Same(renamed, Assert.Single(storage.GetPresetsGroup(landscape)));
            Assert.Same(renamed, Assert.Single(storage.GetPresetsGroup((int)GroupPresets.Favorite)));
            Assert.Same(renamed, storage.GetValue(1));
        }
    }

    public class FilterCatalogueTests
    {
        [Fact]
        public void EveryFilterTypeReadsBackFromTheIdentifierItIsSavedUnder()
        {
            // Casting over Enum.GetValues walks every member, so a new filter type is covered
            // without editing the test.
            foreach (Filters filter in Enum.GetValues(typeof(Filters)))
            {
                if (filter != Filters.None)
                {
                    // None is skipped because it is the result for unknown names, as the last
                    // assert shows.
                    Assert.Equal(filter, filter.ToFiltersName().ToFilterNamesEnum());
                }
            }
            Assert.Equal(Filters.None, "NoSuchFilter".ToFilterNamesEnum());
        }

        [Fact]
        public void ACatalogueEffectStartsAtItsDefaultAndReachesTheEngineInTheEnginesRange()
        {
            // The catalogue range is -100 to 100 with a default of 20, and the engine's range is
            // -1 to 1.
            var parameter = new DictionaryNode
            {
                { "ParamName", new StringNode("Amount") },
                { "MinValue", new RealNode(-100) },
                { "MaxValue", new RealNode(100) },
                { "Default", new RealNode(20) },
                { "MiplMinValue", new RealNode(-1) },
                { "MiplMaxValue", new RealNode(1) }
            };
            var filterNode = new DictionaryNode
            {
                { "Effects", new ArrayNode { new DictionaryNode { { "Identifier", new StringNode("MIPLVignetteEffect") }, { "Parameters", new ArrayNode { parameter } } } } }
            };

            // A node with only Effects gives normal effects and no raw list.
            var parsed = new FilterParserModel(filterNode, Filters.Vignette);

            var effect = Assert.Single(parsed.EffectDTOList);
            Assert.Null(parsed.EffectRawDTOList);
            Assert.Equal("MIPLVignetteEffect", effect.EffectName);
            Assert.Equal(20, effect.Value);
            effect.Value = 50;
            // 50 out of the catalogue's 100 maps to 0.5 out of the engine's 1.
            Assert.Equal(0.5f, effect.GetValue());
            // ConverterToModel takes the engine value back to 50.
            Assert.Equal(50, effect.ConverterToModel(0.5f, effect), 6);
            // Normalized against the default: (50 − 20) / (100 − 20) = 0.375, given as 37.5.
            Assert.Equal(37.5, EffectDTONormalizeValueHelper.NormalizeValue(new NormalizedEffectDTO(effect)), 6);
        }
    }

    public class PresetGroupTests
    {
        [Fact]
        public void AGroupNameIsUsedOnce()
        {
            var groups = new GroupPresetNamesCollection(false);

            // Add returns the new group's id, which is found again through the identifier
            // "holiday".
            var id = groups.Add("Holiday", false, false, true, null, "holiday");
            Assert.Equal(id, groups.GetGroup("holiday").Id);
            // A second group with the same name is refused with -1.
            Assert.Equal(-1, groups.Add("Holiday", false, false, true, null, "holiday"));
        }
    }
}
