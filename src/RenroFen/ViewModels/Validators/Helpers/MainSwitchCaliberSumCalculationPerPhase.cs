/*
 * Adds up circuit-breaker calibers per phase for a main switch, scaling each caliber by its
 * appliance use factor. In a three-phase network, circuits are spread over L1, L2 and L3 in turn,
 * restarting at L1 whenever the protecting residual breaker changes; otherwise every circuit lands
 * on L1. UpdateCalculator adds to state kept between calls, so callers feed it circuits before
 * reading GetCaliberSumPerPhases, which scales each phase total by a factor chosen from the
 * overall circuit count.
 */
using RenroFen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

namespace RenroFen.ViewModels.Validators.Helpers
{
    public class MainSwitchCaliberSumCalculationPerPhase
    {
        private int _numberOfCircuit;

        private readonly decimal _defaultCircuitUseFactor = 1;

        private readonly PowerNetworkType _powerNetworkType;
        /// <summary>
        /// Holds only L1 for single-phase networks and L1 to L3 for three-phase ones, and each list
        /// keeps one scaled caliber per counted circuit.
        /// </summary>
        private readonly Dictionary<Phase, List<decimal>> _protectedCalibersPerPhases = new Dictionary<Phase, List<decimal>>();
        private readonly Dictionary<int, decimal> _useFactorsByNumberCircuits;
        private bool _isThreePhase;

        private ITreeNode _currentProtectedResidualCircuitBreaker;
        private const int ConstantDefaultUseFactor = 1;

        public MainSwitchCaliberSumCalculationPerPhase(PowerNetworkType powerNetworkType, Dictionary<int, decimal> useFactorsByNumberCircuits, decimal defaultCircuitUseFactor)
        {
            _powerNetworkType = powerNetworkType;
            _defaultCircuitUseFactor = defaultCircuitUseFactor;
            _useFactorsByNumberCircuits = useFactorsByNumberCircuits;
            // Must run before InitializeProtectedCaliberSum, which reads _isThreePhase to decide
            // which phase lists to create.
            InitializePhaseNumberForMainSwitch();
            InitializeProtectedCaliberSum();
            _numberOfCircuit = 0;
        }

        public bool IsThreePhase => _isThreePhase;

        public void UpdateCalculator(List<Circuit> circuits)
        {
            foreach (var circuit in circuits)
            {
                // Circuits whose breaker product has no caliber are skipped and do not advance the
                // counter, so they take no phase slot.
                if (circuit.CircuitBreaker.RailProductGroup.GetProduct().Caliber != null)
                {
                    var circuitBreaker = circuit.ProtectedResidualCircuitBreaker;
                    // Comparing rail product group Guids, with two null values counting as equal,
                    // starts a new group at L1. For example, five circuits followed by two under a
                    // new residual breaker go L1, L2, L3, L1, L2, then L1, L2.
                    if (circuitBreaker?.RailProductGroup?.Guid != _currentProtectedResidualCircuitBreaker?.RailProductGroup?.Guid)
                    {
                        _currentProtectedResidualCircuitBreaker = circuit.ProtectedResidualCircuitBreaker;
                        _numberOfCircuit = 0;
                    }

                    var caliber = circuit.CircuitBreaker.RailProductGroup.GetProduct().Caliber;

                    // For example, a caliber of 16 with an appliance use factor of 0.5 adds 8 to
                    // its phase.
                    var calibreUsedForSum = caliber.Value * GetUseFactor(circuit);

                    if (_isThreePhase)
                    {
                        var phaseNumber = _numberOfCircuit % 3;
                        switch (phaseNumber)
                        {
                            case 0:
                                _protectedCalibersPerPhases[Phase.L1].Add(calibreUsedForSum);
                                break;
                            case 1:
                                _protectedCalibersPerPhases[Phase.L2].Add(calibreUsedForSum);
                                break;
                            case 2:
                                _protectedCalibersPerPhases[Phase.L3].Add(calibreUsedForSum);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        _protectedCalibersPerPhases[Phase.L1].Add(calibreUsedForSum);
                    }

                    _numberOfCircuit++;
                }
            }
        }
        public Dictionary<Phase, decimal> GetCaliberSumPerPhases()
        {
            var result = new Dictionary<Phase, decimal>();

            foreach (var keyValuePair in _protectedCalibersPerPhases)
            {
                // The count here is the total circuits across all groups. For example, 5 circuits
                // followed by 2 under a new residual breaker gives a lookup for 7.
                var calibreUseFactor = GetCircuitUseFactor(_protectedCalibersPerPhases.Values.Sum(l => l.Count));
                result.Add(keyValuePair.Key, keyValuePair.Value.Sum() * calibreUseFactor);
            }

            return result;
        }

        /// <summary>
        /// Counts missing from the table fall back to the default given to the constructor; for
        /// example, with a table holding only 2 and 3, a count of 7 uses the default.
        /// </summary>
        public decimal GetCircuitUseFactor(int numberCircuits)
        {
            return _useFactorsByNumberCircuits.TryGetValue(numberCircuits, out decimal useFactor) ? useFactor : _defaultCircuitUseFactor;
        }

        private void InitializePhaseNumberForMainSwitch()
        {
            // Any network type other than ThreePhase leaves _isThreePhase false, so it is treated
            // as single-phase.
            if (_powerNetworkType == PowerNetworkType.SinglePhaseAndNeutral)
            {
                _isThreePhase = false;
            }
            else if (_powerNetworkType == PowerNetworkType.ThreePhase)
            {
                _isThreePhase = true;
            }
        }
        private void InitializeProtectedCaliberSum()
        {
            _protectedCalibersPerPhases.Add(Phase.L1, new List<decimal>());
            if (_isThreePhase)
            {
                _protectedCalibersPerPhases.Add(Phase.L2, new List<decimal>());
                _protectedCalibersPerPhases.Add(Phase.L3, new List<decimal>());
            }
        }

        private decimal GetUseFactor(Circuit circuit)
        {
            // A missing appliance use factor counts as 1, leaving the caliber unscaled.
            return circuit.CircuitBreaker.RailProductGroup.Appliance.UseFactor ?? 1;
        }
    }
}
