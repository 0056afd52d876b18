/*
 * Turns the console's knob messages into effect changes on the current layer of the current
 * document, which arrives with NewDocumentCreated. A message names the effect by its ParamName; the
 * layer's filters are searched in order, each filter's own effects before its sub-filters, and the
 * first match wins. Each effect found is wrapped once in a LoupedeckEffect, so its steps and its
 * delayed history write follow LoupedeckEffect's rules across turns. A reset command names the
 * effect after "Reset" and puts it back to its default. Messages that name no effect of the current
 * layer, or come before any document, are dropped.
 */
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Logics;
using Common.Loupedeck.DataModels;
using Common.Loupedeck.Enums;
using Common.Loupedeck.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Loupedeck.Managers
{
    internal class AdjustmentsHandler
    {
        private const string RESET_PREFIX = "Reset";
        private static readonly object syncRoot = new object();
        private static AdjustmentsHandler _instance;
        public static AdjustmentsHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new AdjustmentsHandler();
                        }
                    }
                }

                return _instance;
            }
        }

        private IImageDocument _document;

        /// <summary>
        /// The wrapper last made for each ParamName, with the effect it wraps. A wrapper is made
        /// again when the layer's effect under that name is another object (another layer, filter
        /// or document).
        /// </summary>
        private readonly Dictionary<string, Tuple<IEffectDTO, LoupedeckEffect>> _effects = new Dictionary<string, Tuple<IEffectDTO, LoupedeckEffect>>();

        private AdjustmentsHandler()
        {
            EventContainer.EventInstance.EventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated);
        }

        public void ProccessAdjustment(LoupedeckRecievedData data)
        {
            if (data.Type != LoupedeckCommandType.Adjustments) return;
            GetEffect(data.Name)?.SetValue(data.Value);
        }

        public void ResetEffect(LoupedeckRecievedData data)
        {
            if (data.Type != LoupedeckCommandType.Command || !data.Name.StartsWith(RESET_PREFIX)) return;
            GetEffect(data.Name.Substring(RESET_PREFIX.Length))?.ResetValue();
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            lock (_effects)
            {
                _document = document;
                _effects.Clear();
            }
        }

        private LoupedeckEffect GetEffect(string paramName)
        {
            lock (_effects)
            {
                var filters = _document?.LayersService?.GetCurrentLayer()?.FiltersGroup?.Filters;
                if (filters == null) return null;

                foreach (var filter in filters)
                {
                    var effect = FindEffect(filter, paramName);
                    if (effect == null) continue;

                    if (!_effects.TryGetValue(paramName, out var known) || known.Item1 != effect)
                    {
                        known = Tuple.Create(effect, new LoupedeckEffect(effect, _document, filter.Name, filter.FilterType));
                        _effects[paramName] = known;
                    }
                    return known.Item2;
                }
                return null;
            }
        }

        private static IEffectDTO FindEffect(IFilterDTO filter, string paramName)
        {
            return filter.Effects?.FirstOrDefault(effect => effect.ParamName == paramName)
                ?? filter.SubFilters?.Select(subFilter => FindEffect(subFilter, paramName)).FirstOrDefault(effect => effect != null);
        }
    }
}
