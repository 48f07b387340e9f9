/*
 * Pairs a circuit breaker node with the residual current device node found to protect it, which
 * may be null; both are fixed at construction and exposed read-only.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.ViewModels.Validators.Helpers
{
    public class Circuit
    {
        private readonly ITreeNode _protectedResidualCircuitBreaker;
        private readonly ITreeNode _circuitBreaker;

        public Circuit(ITreeNode circuitBreaker, ITreeNode protectedResidualCircuitBreaker)
        {
            _circuitBreaker = circuitBreaker;
            _protectedResidualCircuitBreaker = protectedResidualCircuitBreaker;
        }
        public ITreeNode ProtectedResidualCircuitBreaker => _protectedResidualCircuitBreaker;

        public ITreeNode CircuitBreaker => _circuitBreaker;
    }
}
