/*
 * Checks the curve model's knot editing and adjusters against the spline drawn from it. It then
 * checks the shipped resources: the EffectsInfo.plist catalogue parsed through FilterParserModel,
 * the default workspace, and every look file under Data/Looks. The catalogue pass collects each
 * filter's parameter names and a set of filter/effect/parameter keys. The workspace and look
 * checks read those collections, so the catalogue must be parsed first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using Common.Core.Containers.Models;
using Common.Core.Models.Filters;
using Common.Core.Storages;
using Common.Filters.Helpers;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using Xunit;

namespace Tests
{
    public class CurveKnotsTests
    {
        [Fact]
        public void KnotsAreAddedMovedAndResetInXOrderAndTheEndsReportTheBlackAndWhitePoints()
        {
            // SetDefault leaves knots at x 0 and 1, and the added knots fall between them.
            var curve = new CurveDataModel();
            curve.SetDefault();
            var blacks = new List<double>();
            curve.MinXChanged += blacks.Add;
            Assert.True(curve.IsDefault());

            // AddKnot returns the index the knot lands at in x order. 0.3 goes before 0.6, so it
            // also takes index 1, and its y of 1.4 is clamped to 1.
            Assert.Equal(1, curve.AddKnot(new Point(0.6, 0.8)));
            Assert.Equal(1, curve.AddKnot(new Point(0.3, 1.4)));
            Assert.Equal(new Point(0.3, 1), curve.Knots[1]);

            // Dragged past its neighbour, the knot is found at its new place.
            Assert.Equal(2, curve.MoveKnotToPoint(1, new Point(0.7, 0.5)));
            Assert.Equal(new[] { 0, 0.6, 0.7, 1 }, curve.Knots.Select(k => k.X));

            // Moving the first knot to x 0.2 raises the black point, which MinXChanged reports.
            // Resetting it later reports 0.
            curve.MoveKnotToPoint(0, new Point(0.2, 0));
            // Resetting index 2 removes the moved knot at 0.7, and resetting index 0 puts the end
            // back at (0,0).
            curve.ResetKnotAt(2);
            curve.ResetKnotAt(0);
            Assert.Equal(new[] { new Point(0, 0), new Point(0.6, 0.8), new Point(1, 1) }, curve.Knots);
            Assert.Equal(new[] { 0.2, 0 }, blacks);
            // The knot at 0.6 remains, so the curve is not default.
            Assert.False(curve.IsDefault());
        }

        [Fact]
        public void TheGrayAdjusterTakesTheMidToneAndFollowsTheBlackPoint()
        {
            var curve = new CurveDataModel();
            curve.SetDefault();
            curve.SetPowerAdjuster(0.25);

            // With 101 samples, index 25 sits at x 0.25, where the power adjuster put the mid-tone
            // of 0.5.
            var drawn = SplineHelper.CreatePreparedSplineCurve(curve.Knots, 101, SplineHelper.PowerFunction(curve.Bend));
            Assert.Equal(0.5, drawn[25].Y, 6);
            Assert.Equal(1, drawn[100].Y, 6);

            double gray = 0;
            curve.PowerChanged += value => gray = value;
            // The gray point keeps its relative place between black and white: 0.2 + 0.25 × (1 −
            // 0.2) = 0.4, reported through PowerChanged.
            curve.SetBlackAdjuster(0.2);
            Assert.Equal(0.4, gray, 6);
            drawn = SplineHelper.CreatePreparedSplineCurve(curve.Knots, 101, SplineHelper.PowerFunction(curve.Bend));
            // Below the new black point the curve is 0, and at x 0.4 it still reaches 0.5.
            Assert.Equal(0, drawn[10].Y, 6);
            Assert.Equal(0.5, drawn[40].Y, 6);
        }
    }

    public class FilterResourcesTests
    {
        /// <summary>
        /// The files as the document container reads them from its assembly.
        /// </summary>
        private static Stream Resource(string name)
        {
            // Resource names are the Aurora.Core.Resources. prefix followed by the file name, with
            // folders joined by dots, as in BundleWorkspaces.Aur_Default.plist.
            return Assembly.Load("Aurora.Core").GetManifestResourceStream("Aurora.Core.Resources." + name);
        }

        /// <summary>
        /// The settings the filter models and the develop code look up, by filter identifier.
        /// </summary>
        private static readonly Dictionary<string, string> NamedParameters = new Dictionary<string, string>
        {
            { "DevelopAdjustmentLayer", "AutoLensCorrectionOn ChromaticAberrationOn DefringeOn" },
            { "HDRBasicAdjustmentLayer", "Temperature Tint Exposure Contrast SmartTone Highlights Shadows Whites Blacks" },
            { "HDRBasicFirstAdjustmentLayer", "Temperature Tint Exposure Contrast SmartTone Highlights Shadows Whites Blacks" },
            { "Tone", "Exposure Contrast SmartTone Highlights Shadows Whites Blacks" },
            { "HDRToneLayer", "Highlights Shadows Whites Blacks" },
            { "ColorFilter", "Saturation Vibrance ColorContrast" },
            { "HSL", string.Join(" ", Enumerable.Range(1, 8).SelectMany(i => new[] { "ColorHue" + i, "ColorSat" + i, "ColorLum" + i })) },
            { "Curves", "CurveRGB CurveRed CurveGreen CurveBlue" },
            { "StructureLayer", "Clarity SmartAmount MicroAmount MicroSoftness" },
            { "DetailsEnhancer", "SmallDetails MediumDetails LargeDetails HighlightsProtection Masking" },
            { "Dehaze", "Amount" },
            { "QuickDenoise", "Amount Smooth Boost" },
            { "Dramatic", "Amount Contrast LocalContrast Brightness Saturation" },
            { "DynamicContrast", "Boost" },
            { "CrossProcessing", "EffectType Amount" },
            { "LUTMappingEffect", "Texture Amount Contrast Saturation" },
            { "TextureOverlay", "Texture Amount Zoom KeepAspectRatio FlipH FlipV" },
            { "TopBottomLighting", "Top Bottom Blend Shift Rotation" },
            { "Vignette", "Amount Size Roundness Feather InnerBrightness" },
            { "DodgeBurn", "Amount A" },
            { "LensCorrection", "Vertical Horizontal Rotate Scale Aspect OffsetX OffsetY Distortion ChromaticAberrationR ChromaticAberrationB Vignette" },
            { "MicroSharpnessAdjustmentLayer", "Amount Radius Dehalo Masking" },
        };

        /// <summary>
        /// Yields the filter, then each sublayer's own sequence, depth first. Where GetArrayNode
        /// gives null, the ?? leaves no sublayers.
        /// </summary>
        private static IEnumerable<DictionaryNode> WithSublayers(DictionaryNode filter)
        {
            var sublayers = filter.GetArrayNode("Sublayers")?.Cast<DictionaryNode>() ?? Enumerable.Empty<DictionaryNode>();
            return new[] { filter }.Concat(sublayers.SelectMany(WithSublayers));
        }

        [Fact]
        public void TheCatalogueHoldsEverySettingTheFiltersAndTheShippedLooksNameAndTheWorkspaceEveryFilterOfALook()
        {
            DictionaryNode catalogue;
            using (var stream = Resource("EffectsInfo.plist"))
            {
                catalogue = (DictionaryNode)PList.Load(stream);
            }

            // The keys of AdjustmentLayers are filter identifiers and must match each filter's own
            // Identifier.
            var filters = catalogue.GetDictionaryNode("AdjustmentLayers");
            var parameters = new Dictionary<string, List<string>>();
            var settings = new HashSet<string>();
            foreach (var pair in filters)
            {
                var filter = (DictionaryNode)pair.Value;
                Assert.Equal(pair.Key, filter.GetValueStringNode("Identifier"));
                var effects = new List<string>();
                foreach (var node in WithSublayers(filter))
                {
                    // Sublayers carry their own identifiers, and each must name a known filter
                    // type.
                    var filterType = node.GetValueStringNode("Identifier").ToFilterNamesEnum();
                    Assert.NotEqual(Filters.None, filterType);
                    var parsed = new FilterParserModel(node, filterType);
                    // With no raw list, the normal list is read a second time. The duplicates
                    // change neither the name list checks nor the set.
                    foreach (var effect in parsed.EffectDTOList.Concat(parsed.EffectRawDTOList ?? parsed.EffectDTOList))
                    {
                        // Each default lies within its effect's own range.
                        Assert.InRange(effect.Default, effect.MinValue, effect.MaxValue);
                        // An optional-data effect must say what kind of data it holds, and the
                        // parameter name labels a failure.
                        Assert.True(effect.EffectType != Effects.OptionalData || effect.OptionalDataType != OptionalDataTypes.None, effect.ParamName);
                        effects.Add(effect.ParamName);
                        // Keys join filter, effect and parameter with slashes, the same form the
                        // look check builds below.
                        settings.Add(pair.Key + "/" + effect.EffectName + "/" + effect.ParamName);
                    }
                }

                parameters[pair.Key] = effects;
            }

            foreach (var named in NamedParameters)
            {
                Assert.True(parameters.ContainsKey(named.Key), named.Key);
                // Every name listed for a filter must be among the parameters parsed for it and
                // its sublayers.
                Assert.Empty(named.Value.Split(' ').Except(parameters[named.Key]));
            }

            var workspaces = new WorkspacesList(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            using (var stream = Resource("BundleWorkspaces.Aur_Default.plist"))
            {
                workspaces.Load(stream, false);
            }

            // The default bundle holds one standard workspace, and each of its layers must be a
            // filter in the catalogue.
            var workspace = Assert.Single(workspaces.Workspaces);
            Assert.True(workspace.IsStandard);
            Assert.NotEmpty(workspace.IdentifierLayers);
            Assert.Empty(workspace.IdentifierLayers.Except(parameters.Keys));

            // A look sets values only on the filters a new photo's layer holds, the workspace's.
            var looks = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Looks"), "*.sal", SearchOption.AllDirectories);
            // At least one look must sit next to the test binaries, or the loop would check
            // nothing.
            Assert.NotEmpty(looks);
            foreach (var look in looks)
            {
                using (var stream = File.OpenRead(look))
                {
                    foreach (DictionaryNode filter in ((DictionaryNode)PList.Load(stream)).GetArrayNode("AdjustmentLayers"))
                    {
                        var identifier = filter.GetValueStringNode("Identifier");
                        // Each filter in a look must be a layer of the workspace.
                        Assert.Contains(identifier, workspace.IdentifierLayers);
                        foreach (DictionaryNode effect in filter.GetArrayNode("Effects"))
                        {
                            foreach (var parameter in effect.GetDictionaryNode("Parameters"))
                            {
                                // Each parameter a look sets must exist in the catalogue under the
                                // same filter and effect.
                                Assert.Contains(identifier + "/" + effect.GetValueStringNode("Identifier") + "/" + parameter.Key, settings);
                            }
                        }
                    }
                }
            }
        }
    }
}
