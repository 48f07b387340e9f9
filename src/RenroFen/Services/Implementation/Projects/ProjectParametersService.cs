/*
 * Builds a snapshot of application, platform, data and market facts by reading four injected
 * services each time GetProjectParameters is called, keeping no state beyond those service
 * references.
 */
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Installation;

namespace RenroFen.Services.Implementation.Projects
{
    public class ProjectParametersService : IProjectParametersService
    {
        private readonly ISystemProperties _systemProperties;
        private readonly IOptionService _optionService;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IParameterRepository _parameterRepository;

        /// <summary>
        /// The references are stored as given and are first used inside GetProjectParameters.
        /// </summary>
        public ProjectParametersService(IParameterRepository parameterRepository, IMarketFeatureService marketFeatureService, ISystemProperties systemProperties, IOptionService optionService)
        {
            _parameterRepository = parameterRepository;
            _marketFeatureService = marketFeatureService;
            _systemProperties = systemProperties;
            _optionService = optionService;
        }

        public IProjectParameters GetProjectParameters()
        {
            // Every value is read at call time, so each call reflects current option and
            // repository state; the application language comes from the data culture option, while
            // the data language and country come from the parameter repository.
            var projectParameters = new ProjectParameters
            {
                ApplicationPlatform = _systemProperties.ApplicationPlatform,
                ApplicationTwoLetterISOLanguageName = _optionService.DataCultureInfo.LanguageCulture,
                ApplicationVersion = _systemProperties.ApplicationVersion,
                DataStructureVersion = _parameterRepository.DataStructureVersion,
                DataTimestamp = _parameterRepository.DataTimestamp,
                DataTwoLetterISOLanguageCode = _parameterRepository.TwoLetterISOLanguageName,
                DataTwoLetterISOCountryCode = _parameterRepository.TwoLetterISOCountryCode,
                OperatingSystemVersion = _systemProperties.OsVersion
            };
            // HasMultiOutgoingFeature is only ever set to true here; when the market service
            // reports false, the property keeps whatever default ProjectParameters gives it.
            if (_marketFeatureService.HasMultiOutgoingFeature)
            {
                projectParameters.HasMultiOutgoingFeature = true;
            }
            return projectParameters;
        }
    }
}
