/*
 * Serves marketing tips one at a time, in a random order that repeats. The first call to
 * GetNextMarketingTipAsync loads every tip from the repository and shuffles it once. Later calls
 * step through that fixed list with a counter that wraps around. Clear drops both the list and the
 * counter, so the next call reloads the tips and shuffles them again.
 */
namespace RenroFen.Services.Implementation.MarketingTip
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using DataLayer.Portable.Catalog;

    public class MarketingTipService : IMarketingTipService
    {
        /// <summary>
        /// Static, so every instance of the service draws from one random sequence.
        /// </summary>
        private static readonly Random _random = new Random();

        private readonly IMarketingTipRepository _marketingTipRepository;

        /// <summary>
        /// Null means "not loaded yet". An empty list is kept, so an empty repository is not
        /// queried again until Clear runs.
        /// </summary>
        private List<IMarketingTip> _marketingTips;
        private int _marketingTipIndexCounter;

        public MarketingTipService(IMarketingTipRepository marketingTipRepository)
        {
            _marketingTipRepository = marketingTipRepository;
        }

        public void Clear()
        {
            _marketingTips = null;
            _marketingTipIndexCounter = 0;
        }

        public async Task<IMarketingTip> GetNextMarketingTipAsync()
        {
            if (_marketingTips == null)
            {
                // If the repository returns null, the field stays null and the next call tries the
                // load again.
                var marketingTips = await _marketingTipRepository.GetAllAsync().ConfigureAwait(false);
                if (marketingTips != null)
                {
                    _marketingTips = ShuffleMarketingTips(marketingTips);
                }
            }

            IMarketingTip marketingTip = null;
            if (_marketingTips != null && _marketingTips.Count > 0)
            {
                // The modulo wraps the counter around the list. With the shuffled list [B, A, C],
                // counters 0, 1, 2 and 3 give indices 0, 1, 2 and 0, so the tips come back as B,
                // A, C, B.
                marketingTip = _marketingTips.ElementAt(_marketingTipIndexCounter++%_marketingTips.Count);
            }

            return marketingTip;
        }

        private List<IMarketingTip> ShuffleMarketingTips(IEnumerable<IMarketingTip> marketingTips)
        {
            List<IMarketingTip> shuffledMarketingTips = new List<IMarketingTip>();

            // Fisher–Yates algorithm: https://en.wikipedia.org/wiki/Fisher%E2%80%93Yates_shuffle#The_modern_algorithm
            foreach (var marketingTip in marketingTips)
            {
                // Picks a slot in 0..Count. Either the new tip goes at the end, or it takes slot
                // index and the tip it displaces moves to the end, so each order is equally
                // likely.
                var index = _random.Next(shuffledMarketingTips.Count + 1);
                if (index == shuffledMarketingTips.Count)
                {
                    shuffledMarketingTips.Add(marketingTip);
                }
                else
                {
                    var temp = shuffledMarketingTips[index];
                    shuffledMarketingTips[index] = marketingTip;
                    shuffledMarketingTips.Add(temp);
                }
            }

            return shuffledMarketingTips;
        }
    }
}
