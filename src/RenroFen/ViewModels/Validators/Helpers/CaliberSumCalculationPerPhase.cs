/*
 * Sums breaker calibers per supply phase for the circuits behind one residual current device,
 * weighted by appliance and circuit-count use factors. The device's pole count, read at
 * construction, decides whether three phase lists or only L1 exist. Each UpdateCalculator call
 * adds one circuit's weighted caliber to the phase lists and counts it. GetCaliberSumPerPhases
 * then totals each list and scales it by a factor looked up from that count, and
 * GetOverloadedPhases compares those totals with a rating.
 */
using RenroFen.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataLayer.Portable.Installation;

namespace RenroFen.ViewModels.Validators.Helpers
{

    public class CaliberSumCalculationPerPhase
    {
        private const int ConstantFourPole = 4;
        private const int ConstantThreePole = 3;
        private const int ConstantDefaultUseFactor = 1;
        private const int ConstantThreePhase = 3;
        private const int ConstantSinglePhase = 1;

        /// <summary>
        /// Maps a total circuit count to a factor applied to every phase sum; counts absent from it
        /// use _defaultCircuitUseFactor.
        /// </summary>
        private readonly Dictionary<int, decimal> _useFactorsByNumberCircuits;
        private readonly decimal _defaultCircuitUseFactor = Decimal.One;
        private ITreeNode _protectedResidualCircuitBreaker;
        /// <summary>
        /// Keeps each weighted caliber as a separate entry so list lengths can be used to balance
        /// new breakers across phases.
        /// </summary>
        private Dictionary<Phase, List<decimal>> _protectedCalibersPerPhases = new Dictionary<Phase, List<decimal>>();
        private bool _isThreePhase;
        private int _numberOfCircuit;

        public bool IsThreePhase => _isThreePhase;

        public CaliberSumCalculationPerPhase(ITreeNode protectedResidualCircuitBreaker, Dictionary<int, decimal> useFactorsByNumberCircuits, decimal defaultCircuitUseFactor)
        {
            _protectedResidualCircuitBreaker = protectedResidualCircuitBreaker;
            _defaultCircuitUseFactor = defaultCircuitUseFactor;
            _useFactorsByNumberCircuits = useFactorsByNumberCircuits;
            // Order matters: InitializeProtectedCaliberSum reads _isThreePhase, which this call
            // sets from the device's pole count.
            InitializePhaseNumberForRccb();
            InitializeProtectedCaliberSum();
            _numberOfCircuit = 0;
        }

        /// <summary>
        /// This overload skips the pole-count check, so _isThreePhase stays false and no phase
        /// lists are created here.
        /// </summary>
        public CaliberSumCalculationPerPhase(Dictionary<int, decimal> useFactorsByNumberCircuits, decimal defaultCircuitUseFactor)
        {
            _defaultCircuitUseFactor = defaultCircuitUseFactor;
            _useFactorsByNumberCircuits = useFactorsByNumberCircuits;
            _numberOfCircuit = 0;
        }

        public void UpdateCalculator(Circuit circuit)
        {
            var mcbProtectionParameter = circuit.CircuitBreaker.RailProductGroup.GetProduct().Caliber;
            // Breakers whose product has no caliber add nothing and are not counted in
            // _numberOfCircuit.
            if (mcbProtectionParameter != null)
            {
                var currentValue = mcbProtectionParameter.Value * GetUseFactor(circuit);
                if (_isThreePhase)
                {
                    var phaseNumberForMcb = GetPhaseNumberForMcb(circuit.CircuitBreaker);
                    for (var i = 0; i < phaseNumberForMcb; i++)
                    {
                        // Each pass puts the value on the phase holding the fewest entries, with
                        // ties going to the lower Phase key. A 3- or 4-pole breaker on three lists
                        // of equal length therefore lands once on each phase, while single-pole
                        // breakers go to the least-filled phase; balancing is by entry count, not
                        // amperage.
                        _protectedCalibersPerPhases.OrderBy(p => p.Value.Count()).ThenBy(p => p.Key)
                            .FirstOrDefault().Value.Add(currentValue);
                    }
                }
                else
                {
                    _protectedCalibersPerPhases[Phase.L1].Add(currentValue);
                }

                _numberOfCircuit++;
            }
        }

        public Dictionary<Phase, decimal> GetCaliberSumPerPhases()
        {
            var calibersSumUseAppliedPerPhase = new Dictionary<Phase, decimal>();
            foreach (var protectedCaliberPerPhase in _protectedCalibersPerPhases)
            {
                // The factor depends only on the total circuit count, so it is the same for every
                // phase, e.g. entries of 16 and 10 on two phases, with two circuits mapped to 0.8,
                // give sums of 12.8 and 8.
                var circuitUseFactor = GetCircuitUseFactor(_numberOfCircuit);
                calibersSumUseAppliedPerPhase.Add(protectedCaliberPerPhase.Key, protectedCaliberPerPhase.Value.Sum() * circuitUseFactor);
            }

            return calibersSumUseAppliedPerPhase;
        }

        public string GetOverloadedPhases(int caliber)
        {
            var caliberSumPerPhases = GetCaliberSumPerPhases();
            var stringBuilder = new StringBuilder();
            // Only sums strictly above the rating are listed, each followed by a space, so the
            // result keeps a trailing space and is empty when no phase is overloaded.
            foreach (var phase in caliberSumPerPhases.Where(cs => cs.Value > caliber))
            {
                stringBuilder.Append(phase.Key.ToString());
                stringBuilder.Append(" ");
            }

            return stringBuilder.ToString();
        }

        public decimal GetCircuitUseFactor(int numberCircuits)
        {

            if (_useFactorsByNumberCircuits.TryGetValue(numberCircuits, out var useFactor))
            {
                return useFactor;
            }

            return _defaultCircuitUseFactor;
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

        private void InitializePhaseNumberForRccb()
        {
            var numberPole = _protectedResidualCircuitBreaker.RailProductGroup.GetProduct().NumberPole;
            switch (numberPole)
            {
                case ConstantThreePole:
                case ConstantFourPole:
                    _isThreePhase = true;
                    break;
                default:
                    _isThreePhase = false;
                    break;
            }
        }

        private int GetPhaseNumberForMcb(ITreeNode circuitBreaker)
        {
            var numberPole = circuitBreaker.RailProductGroup.GetProduct().NumberPole;
            switch (numberPole)
            {
                case ConstantThreePole:
                case ConstantFourPole:
                    return ConstantThreePhase;
                default:
                    return ConstantSinglePhase;
            }
        }

        private decimal GetUseFactor(Circuit circuit)
        {
            // An appliance without a use factor counts at full caliber.
            return circuit.CircuitBreaker.RailProductGroup.Appliance.UseFactor ?? Decimal.One;
        }
    }
}
