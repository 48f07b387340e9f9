/*
 * Turns one recognised utterance into a ParsedPhrase by matching its text against four word
 * dictionaries (appliances, locations, calibers, sizes) built from the repositories.
 * InitialiseAsync must run first, because it fills _dictionaries, which DetectSpeechAsync and
 * GetLabelFromId read. For each dictionary that the market feature flag enables, SearchForMatch
 * collects candidate words into _matches, ExtractBestMatch picks a winner, and the result is
 * written into _currentParsedPhrase. Both fields are instance state that is replaced on each call,
 * so one instance serves one detection at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using RenroFen.Extensions;
using RenroFen.Models.SpeechRecognition;

namespace RenroFen.Services.Implementation.DistributionBoard
{
    public class TextRecognitionService : ITextRecognitionService
    {
        /// <summary>
        /// Limit on the combined location label: a location is not appended if the label length
        /// plus that location would reach 50 or more.
        /// </summary>
        private const int ConstantMaximumLocationLength = 50;
        private readonly IApplianceRepository _applianceRepository;
        private readonly ILocationRepository _locationRepository;
        private readonly IProductRepository _productRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        /// <summary>
        /// Created fresh at the start of each DetectSpeechAsync call. ExtractBestMatch,
        /// SetParsedPhrase and LevenshteinDistanceForWord all write into it.
        /// </summary>
        private ParsedPhrase _currentParsedPhrase;
        /// <summary>
        /// Built in InitialiseAsync. Its order (Application, Location, Caliber, Size) is the order
        /// in which SearchForMatch fills the phrase.
        /// </summary>
        private List<Tuple<RootDictionary, SpeechTokenType>> _dictionaries;
        /// <summary>
        /// Candidates for the dictionary being searched, each pairing the formalized input with a
        /// matching Word. Rebuilt for every dictionary, and may hold one entry per matching vocal
        /// term of the same word.
        /// </summary>
        private List<Tuple<string, Word>> _matches;
        /// <summary>
        /// Largest edit distance that IsLevenshteinMatch accepts for one window of the phrase.
        /// </summary>
        private readonly int _threshold = 2;
        /// <summary>
        /// Similarity must exceed this value, not equal it. With a distance of 2, a window of 8
        /// characters gives 1 - 2/8 = 0.75 and is rejected; 9 characters gives about 0.78 and is
        /// accepted.
        /// </summary>
        private readonly double _minimumRatio = 0.75;

        public TextRecognitionService(
            ISpeechService speechService,
            IProductRepository productRepository,
            IApplianceRepository applianceRepository,
            ILocationRepository locationRepository,
            IMarketFeatureService marketFeatureService)
        {
            _applianceRepository = applianceRepository;
            _locationRepository = locationRepository;
            _productRepository = productRepository;
            _marketFeatureService = marketFeatureService;
            SpeechService = speechService;
        }

        public ISpeechService SpeechService { get; }

        /// <summary>
        /// Loads the four word lists one after another, wraps each in a RootDictionary tagged with
        /// its token type, then initialises the speech service.
        /// </summary>
        public async Task InitialiseAsync()
        {
            var applicationWords = await GetApplicationWords().ConfigureAwait(false);
            var locationWords = await GetLocationWords().ConfigureAwait(false);
            var caliberWords = await GetCaliberWords().ConfigureAwait(false);
            var sizeWords = await GetSizeWords().ConfigureAwait(false);

            var rootDictionaryForApplications = new RootDictionary { Words = applicationWords };
            var rootDictionaryForLocations = new RootDictionary { Words = locationWords };
            var rootDictionaryForCalibers = new RootDictionary { Words = caliberWords };
            var rootDictionaryForSizes = new RootDictionary { Words = sizeWords };

            _dictionaries = new List<Tuple<RootDictionary, SpeechTokenType>>
            {
                new Tuple<RootDictionary, SpeechTokenType>(rootDictionaryForApplications, SpeechTokenType.Application),
                new Tuple<RootDictionary, SpeechTokenType>(rootDictionaryForLocations, SpeechTokenType.Location),
                new Tuple<RootDictionary, SpeechTokenType>(rootDictionaryForCalibers, SpeechTokenType.Caliber),
                new Tuple<RootDictionary, SpeechTokenType>(rootDictionaryForSizes, SpeechTokenType.Size)
            };

            SpeechService.Initialise();
        }

        /// <summary>
        /// Returns the first vocal term of the word with this id in the dictionary of the given
        /// type. It expects both the type and the id to exist. Several size words can share an id,
        /// and in that case the first one found supplies the label.
        /// </summary>
        public string GetLabelFromId(string id, SpeechTokenType type)
        {
            return _dictionaries.FirstOrDefault(tuple => tuple.Item2 == type).Item1.Words.FirstOrDefault(word => word.Id == id).VocalTerms.FirstOrDefault();
        }

        /// <summary>
        /// Returns null when the recogniser yields null or empty text; otherwise returns the phrase
        /// filled by SearchForMatch plus a location label.
        /// </summary>
        public async Task<ParsedPhrase> DetectSpeechAsync()
        {
            _currentParsedPhrase = new ParsedPhrase();
            var inputPhrase = await SpeechService.SpeechToTextAsync().ConfigureAwait(false);

            if (!string.IsNullOrEmpty(inputPhrase))
            {
                SearchForMatch(inputPhrase);

                var builder = new StringBuilder();
                var separator = " ";
                // Each location is followed by a space, so the label keeps a trailing space. The
                // length check ignores that separator: 40 + 9 = 49 is appended and then padded to
                // 50. The loop stops at the first location that does not fit, even if later ones
                // would.
                foreach (var location in _currentParsedPhrase.Locations)
                {
                    if (builder.Length + location.Length >= ConstantMaximumLocationLength)
                        break;

                    builder.Append(location);
                    builder.Append(separator);
                }

                _currentParsedPhrase.LocationLabel = builder.ToString();

                return _currentParsedPhrase;
            }

            return null;
        }

        public void StopListening(bool endSession = false)
        {
            SpeechService.StopListening(endSession);
        }

        /// <summary>
        /// Skips appliances without a vocal term; the rest become words whose semicolon-separated
        /// segments are synonyms.
        /// </summary>
        private async Task<List<Word>> GetApplicationWords()
        {
            return (await _applianceRepository.GetAllAsync().ConfigureAwait(false))
                .Where(appliance => !string.IsNullOrWhiteSpace(appliance.VocalTerm)).Select(appliance => new Word
                {
                    Id = appliance.Id.ToString(),
                    VocalTerms = appliance.VocalTerm.Split(';').ToList()
                }).ToList();
        }

        private async Task<List<Word>> GetLocationWords()
        {
            return (await _locationRepository.GetAllAsync().ConfigureAwait(false))
                .Where(location => !string.IsNullOrWhiteSpace(location.VocalTerm)).Select(location => new Word
                {
                    Id = location.Id.ToString(),
                    VocalTerms = location.VocalTerm.Split(';').ToList()
                }).ToList();
        }

        /// <summary>
        /// Each caliber becomes a word whose id and only vocal term are its string form.
        /// </summary>
        private async Task<List<Word>> GetCaliberWords()
        {
            return (await _productRepository.GetAllCalibersAsync().ConfigureAwait(false)).Select(
                    caliber => new Word
                    {
                        Id = caliber.ToString(),
                        VocalTerms = new List<string> { caliber.ToString() }
                    })
                .ToList();
        }

        /// <summary>
        /// One word per product, with the id taken from NumberModule. The vocal terms are the
        /// non-empty semicolon segments plus the formalized NumberModule text, so a spoken module
        /// number can match a size.
        /// </summary>
        private async Task<List<Word>> GetSizeWords()
        {
            return (await _productRepository.GetAllAsync().ConfigureAwait(false)).Select(product =>
                {
                    var vocalTerms = product.VocalTerm.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .ToList();
                    vocalTerms.Add(product.NumberModule.ToString().Formalize());
                    return new Word
                    {
                        Id = product.NumberModule.ToString(), VocalTerms = vocalTerms,
                    };
                })
                .ToList();
        }

        /// <summary>
        /// Picks the winner among _matches, using a different strategy for each token type.
        /// Locations are written straight into the phrase and yield an empty string, which
        /// SetParsedPhrase ignores.
        /// </summary>
        private string ExtractBestMatch(string inputPhrase, SpeechTokenType type)
        {
            var min = -1;
            var count = 0;
            var qualifiedLocationString = new List<string>();
            Tuple<string, Word> tupleWordString = null;

            if (type == SpeechTokenType.Size)
            {
                // Size candidates come from substring containment, so an input containing "14"
                // also matches a word whose term is "4". Taking the longest id keeps "14" over
                // "4".
                tupleWordString = _matches.OrderByDescending(item => item.Item2.Id.Length).FirstOrDefault();
            }
            else if (type == SpeechTokenType.Location)
            {
                var inputPhraseFormalized = inputPhrase.Formalize();

                // All vocal terms of every candidate location are pooled and tried longest first.
                foreach (var tupleLocationString in _matches.Distinct())
                {
                    qualifiedLocationString.AddRange(tupleLocationString.Item2.VocalTerms);
                }

                foreach (var locationString in qualifiedLocationString.OrderByDescending(x => x.Length))
                {
                    var vocalTermFormalized = locationString.Formalize();
                    if (IsLevenshteinMatch(vocalTermFormalized, inputPhraseFormalized, _threshold))
                    {
                        // The term is used as a regex pattern against the formalized phrase. Each
                        // exact occurrence adds the location once and is cut out of the phrase, so
                        // a shorter term such as "bain" cannot match again inside an already
                        // consumed "salle de bain". A term that only fuzzy-matches has zero exact
                        // occurrences and adds nothing.
                        count = Regex.Matches(inputPhraseFormalized, vocalTermFormalized).Count;
                        for (var i = 0; i < count; i++)
                        {
                            _currentParsedPhrase.Locations.Add(locationString);
                            var index = inputPhraseFormalized.IndexOf(vocalTermFormalized);
                            inputPhraseFormalized = index < 0 ? inputPhraseFormalized : inputPhraseFormalized.Remove(index, vocalTermFormalized.Length);
                        }
                    }
                }

                return string.Empty;
            }
            else
            {
                // The first candidate sets min. A later candidate replaces it only when one of its
                // terms scores strictly lower, so ties keep the earlier word.
                foreach (var match in _matches.Distinct())
                {
                    if (tupleWordString == null)
                    {
                        tupleWordString = match;
                        min = LevenshteinDistanceForWord(match.Item2, inputPhrase, type);
                    }
                    else
                    {
                        foreach (var vocalTerm in match.Item2.VocalTerms)
                        {
                            // Compares the term's distance, computed as in LevenshteinDistanceForWord,
                            // against min. min is then recomputed through
                            // LevenshteinDistanceForWord, so min holds only formalized distances.
                            var distance = vocalTerm.Formalize().CalculateLevenshteinDistance(inputPhrase.Formalize());
                            // A term found verbatim in the phrase is rewarded by its length. For
                            // "four" in "four electrique", the distance of 11 becomes 7, so longer
                            // literal terms win.
                            if (inputPhrase.Formalize().Contains(vocalTerm.Formalize()) && type != SpeechTokenType.Caliber)
                                distance -= vocalTerm.Formalize().Length;
                            if (distance < min)
                            {
                                tupleWordString = match;
                                // Every change of winner recomputes LevenshteinDistanceForWord,
                                // which also rewrites ApplianceLabel. The label therefore ends as
                                // the closest term of the final winner.
                                min = LevenshteinDistanceForWord(match.Item2, inputPhrase, type);
                            }
                        }
                    }
                }
            }

            // Never null here, because SearchForMatch calls this method only when _matches is
            // non-empty, and both remaining branches then assign a candidate.
            return tupleWordString.Item2.Id;
        }

        /// <summary>
        /// An empty string marks the location case, which is already stored. Location has no case
        /// in the switch.
        /// </summary>
        private void SetParsedPhrase(Tuple<RootDictionary, SpeechTokenType> tuple, string matchedWord)
        {
            if (matchedWord != string.Empty)
            {
                switch (tuple.Item2)
                {
                    case SpeechTokenType.Application: _currentParsedPhrase.IdAppliance = matchedWord; break;
                    case SpeechTokenType.Caliber: _currentParsedPhrase.IdCaliber = matchedWord; break;
                    case SpeechTokenType.Size: _currentParsedPhrase.IdSize = matchedWord; break;
                }
            }
        }

        /// <summary>
        /// matchingFunction returns the vocal term captured by the caller and ignores its argument.
        /// Calibers and sizes are matched by exact containment, appliances and locations by fuzzy
        /// windows.
        /// </summary>
        private void Match(Word objectToCheck, Func<Word, string> matchingFunction, string matchString,
            SpeechTokenType type)
        {
            if (type == SpeechTokenType.Caliber || type == SpeechTokenType.Size)
            {
                MatchCaliberOrSize(objectToCheck, matchingFunction, matchString);
            }
            else
            {
                MatchApplicationOrLocation(objectToCheck, matchingFunction, matchString);
            }
        }

        /// <summary>
        /// When the market has a distribution board, calibers are searched and sizes skipped;
        /// otherwise the reverse. Appliances and locations are always searched.
        /// </summary>
        private void SearchForMatch(string inputPhrase)
        {
            foreach (var tuple in _dictionaries)
            {
                if (!_marketFeatureService.HasDistributionBoard && tuple.Item2 == SpeechTokenType.Caliber)
                    continue;
                if (_marketFeatureService.HasDistributionBoard && tuple.Item2 == SpeechTokenType.Size)
                    continue;

                _matches = new List<Tuple<string, Word>>();

                foreach (var word in tuple.Item1.Words)
                {
                    foreach (var currentString in word.VocalTerms)
                    {
                        Match(word, arg => currentString, inputPhrase, tuple.Item2);
                    }
                }

                // Dictionaries with no candidates leave their phrase fields untouched.
                if (_matches.Count <= 0) continue;

                var matchedWord = ExtractBestMatch(inputPhrase, tuple.Item2);
                SetParsedPhrase(tuple, matchedWord);
            }
        }

        private void MatchCaliberOrSize(
            Word objectToCheck,
            Func<Word, string> matchingFunction,
            string matchString)
        {
            var word = matchingFunction(objectToCheck);

            word = word.Formalize();
            matchString = matchString.Formalize();

            // Plain substring test on formalized text, so "16" matches both "16 a" and "160".
            if (matchString.Contains(word))
            {
                _matches.Add(new Tuple<string, Word>(matchString, objectToCheck));
            }
        }

        private void MatchApplicationOrLocation(
            Word objectToCheck,
            Func<Word, string> matchingFunction,
            string matchString)
        {
            var word = matchingFunction(objectToCheck);

            word = word.Formalize();
            matchString = matchString.Formalize();

            // A candidate is kept when any window of the phrase is within _threshold edits of the
            // term.
            if (IsLevenshteinMatch(word, matchString, _threshold))
            {
                _matches.Add(new Tuple<string, Word>(matchString, objectToCheck));
            }
        }

        /// <summary>
        /// Returns the smallest adjusted distance over the word's terms, or 999 if the word has
        /// none. Contained terms get the length bonus only for appliances and locations.
        /// </summary>
        private int LevenshteinDistanceForWord(Word word, string inputPhrase, SpeechTokenType type)
        {
            var min = 999;
            inputPhrase = inputPhrase.Formalize();

            foreach (var vocalTerm in word.VocalTerms)
            {
                var vocalTermFormalized = vocalTerm.Formalize();
                var distance = vocalTermFormalized.CalculateLevenshteinDistance(inputPhrase);
                if (inputPhrase.Contains(vocalTermFormalized) && type != SpeechTokenType.Caliber &&
                    type != SpeechTokenType.Size)
                    distance -= vocalTermFormalized.Length;

                if (distance < min)
                {
                    min = distance;
                    if (type == SpeechTokenType.Application) _currentParsedPhrase.ApplianceLabel = vocalTerm;
                }
            }

            return min;
        }

        /// <summary>
        /// Slides a window with the same word count as the term across the phrase, splitting on
        /// single spaces. If the term has more words than the phrase, the loop never runs and the
        /// result is false.
        /// </summary>
        private bool IsLevenshteinMatch(string vocalTerm, string inputPhrase, int threshold)
        {
            string[] stringSplitByWord = vocalTerm.Split(' ');
            string[] phraseSplitByWord = inputPhrase.Split(' ');

            int wordCountInVocalTerm = stringSplitByWord.Length;
            int wordCountInInputPhrase = phraseSplitByWord.Length;
            for (int i = 0; i <= wordCountInInputPhrase - wordCountInVocalTerm; i++)
            {
                string sentenceToIntercept = string.Empty;
                for (int j = 0; j < wordCountInVocalTerm; j++)
                {
                    sentenceToIntercept += phraseSplitByWord[i + j];
                    sentenceToIntercept += " ";
                }

                // Drops the trailing space so the window matches the term's spacing. For term
                // "cuisine" and phrase "la cuisinr", the window "cuisinr" has distance 1, and 1 -
                // 1/7 ≈ 0.86 passes.
                sentenceToIntercept = sentenceToIntercept.Substring(0, sentenceToIntercept.Length - 1);
                int result = vocalTerm.CalculateLevenshteinDistance(sentenceToIntercept);

                // Returns true on the first window within the threshold that passes the ratio
                // test. Otherwise later windows are examined.
                if (result <= threshold)
                {
                    // The ratio uses the longer of window and term, so a short window cannot
                    // inflate similarity.
                    string stringToAnalyze = sentenceToIntercept.Length > vocalTerm.Length ? sentenceToIntercept : vocalTerm;

                    if ((1 - ((double)result / stringToAnalyze.Length)) > _minimumRatio)
                        return true;
                }
            }

            return false;
        }
    }
}
