/*
 * Sends two kinds of templated mail through SendGrid: one to a contributor, one to the signed-in
 * user. Both send methods take the same path. They resolve the API key from an environment
 * variable or a constant, build a client against the option repository's MailBaseUri, and set a
 * fixed sender, a recipient and a template id. They then fill a template data object from
 * constants, the default client product, AppResources strings and their arguments, and send it.
 * The default client product is read once in the constructor and shared by every later send.
 */
namespace RenroFen.Services.Implementation.Mail
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation;
    using DataLayer.Portable.Preferences;
    using Message.Portable.Resources;
    using Newtonsoft.Json;
    using SendGrid;
    using SendGrid.Helpers.Mail;

    /// <summary>
    /// Values for the contributor template, one property per placeholder.
    /// SendEmailToContributorAsync fills them from constants, the default client product,
    /// AppResources strings, the sender's first name and its own arguments.
    /// </summary>
    public class MailContributorTemplateData
    {
        /// <summary>
        /// JSON names must match the placeholders in the SendGrid dynamic template; renaming them
        /// breaks the template without any compile error.
        /// </summary>
        [JsonProperty("hagerwebsite")]
        public string BrarorenWebsite { get; set; }

        [JsonProperty("hagerreadyapp")]
        public string BrarorenReadyAppURL { get; set; }

        [JsonProperty("appstore")]
        public string AppstoreLink { get; set; }

        [JsonProperty("googleplay")]
        public string GoogleplayLink { get; set; }

        /// <summary>
        /// The title, greeting, body lines, button text and footers are all taken from
        /// AppResources, never from the caller.
        /// </summary>
        [JsonProperty("emailcontributor_title")]
        public string EmailTitle { get; set; }

        [JsonProperty("emailcontributor_hello")]
        public string HelloMessage { get; set; }

        /// <summary>
        /// Holds the first name of the user who sends the mail, not the contributor's; the
        /// contributor appears only through Email.
        /// </summary>
        [JsonProperty("sender_name")]
        public string SenderName { get; set; }

        [JsonProperty("project_name")]
        public string ProjectName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("emailcontributor_line1")]
        public string EmailLine1 { get; set; }

        [JsonProperty("emailcontributor_button")]
        public string ButtonText { get; set; }

        [JsonProperty("emailcontributor_line2")]
        public string EmailLine2 { get; set; }

        [JsonProperty("emailcontributor_line3")]
        public string EmailLine3 { get; set; }

        [JsonProperty("emailcontributor_line4")]
        public string EmailLine4 { get; set; }

        [JsonProperty("emailcontributor_line5")]
        public string EmailLine5 { get; set; }

        [JsonProperty("emailcontributor_line6")]
        public string EmailLine6 { get; set; }

        [JsonProperty("emailcontributor_footer1")]
        public string EmailFooterLine1 { get; set; }

        [JsonProperty("emailcontributor_footer2")]
        public string EmailFooterLine2 { get; set; }

        [JsonProperty("emailcontributor_footer3")]
        public string EmailFooterLine3 { get; set; }
    }

    public class MailService : IMailService
    {
        /// <summary>
        /// Each template id must match its data class: this one pairs with MailTemplateData in
        /// SendTransactionalEmailAsync, the contributor one with MailContributorTemplateData.
        /// </summary>
        private const string ConstantSendGridTemplateId = "YOUR_SENDGRID_TEMPLATE_ID";
        private const string ConstantSendGridTemplateContributorId = "YOUR_SENDGRID_CONTRIBUTOR_TEMPLATE_ID";
        private const string ConstantSendGridAPIkey = "YOUR_SENDGRID_API_KEY";
        /// <summary>
        /// Name of the environment variable read before falling back to ConstantSendGridAPIkey.
        /// Only a null result triggers the fallback, so any other value, even empty, is sent as the
        /// key.
        /// </summary>
        private const string ConstantSendGridAPkeyName = "BrarorenReadyKey";
        // For SendGrid use
        private const string ConstantBrarorenInfoEmail = "info@mailer.example";
        /// <summary>
        /// These three links feed the ready-app, App Store and Google Play placeholders of the
        /// contributor mail only; the transactional mail uses none of them.
        /// </summary>
        private const string ConstantBrarorenReadyAppUrl = "https://links.example/app";
        private const string ConstantPlayStoreBrarorenRenroFenAppLink = "https://links.example/app";
        private const string ConstantAppleStoreBrarorenRenroFenAppLink = "https://links.example/app";

        /// <summary>
        /// Read once in the constructor and used by both send methods for the website link, so a
        /// different default product chosen later is not picked up by this instance.
        /// </summary>
        private readonly IClientProduct _clientProduct;
        private readonly IClientProductRepository _clientProductRepository;
        private readonly IOptionRepository _optionRepository;

        public MailService(IClientProductRepository clientProductRepository, IOptionRepository optionRepository)
        {
            _optionRepository = optionRepository;
            _clientProductRepository = clientProductRepository;
            // The repository is called during construction, so it must be usable when the service
            // is built. A null result makes both send methods throw when they read
            // LinkBrarorenWebsite, before anything is sent.
            _clientProduct = _clientProductRepository.GetDefaultClientProduct();
        }

        /// <summary>
        /// From userProfile only FirstName is read. contributorEmail serves both as recipient and
        /// as the Email placeholder. A null userProfile throws while the template data is built,
        /// after the client and message already exist but before any request.
        /// </summary>
        public async Task SendEmailToContributorAsync(IUserProfile userProfile, string contributorEmail, string projectName)
        {
            // The environment variable takes precedence; when it is unset the constant is used.
            var apiKey = Environment.GetEnvironmentVariable(ConstantSendGridAPkeyName);
            if (apiKey == null)
            {
                apiKey = ConstantSendGridAPIkey;
            }

            // A new client is built on every call, with MailBaseUri passed as the host the request
            // goes to.
            var client = new SendGridClient(apiKey, _optionRepository.MailBaseUri);
            var msg = new SendGridMessage();
            // The sender must be an address the SendGrid account is allowed to send from, or the
            // send is rejected.
            msg.SetFrom(new EmailAddress(ConstantBrarorenInfoEmail));
            // Exactly one recipient is added; the address is passed on as given.
            msg.AddTo(new EmailAddress(contributorEmail));
            // The contributor mail uses a separate template from the transactional mail, and each
            // expects its own data class.
            msg.SetTemplateId(ConstantSendGridTemplateContributorId);

            // Every placeholder of the contributor template is set here; a property left unset
            // would be sent as null and show up empty or missing in the mail.
            var mailTemplateData = new MailContributorTemplateData
            {
                BrarorenReadyAppURL = ConstantBrarorenReadyAppUrl,
                BrarorenWebsite = _clientProduct.LinkBrarorenWebsite,
                AppstoreLink = ConstantAppleStoreBrarorenRenroFenAppLink,
                GoogleplayLink = ConstantPlayStoreBrarorenRenroFenAppLink,
                EmailTitle = AppResources.SendGridContributorEmailTitle,
                HelloMessage = AppResources.SendGridContributorEmailHello,
                SenderName =  userProfile.FirstName,
                ProjectName = projectName,
                Email = contributorEmail,
                EmailLine1 = AppResources.SendGridContributorEmailLine1,
                ButtonText = AppResources.SendGridContributorEmailButtonText,
                EmailLine2 = AppResources.SendGridContributorEmailLine2,
                EmailLine3 = AppResources.SendGridContributorEmailLine3,
                EmailLine4 = AppResources.SendGridContributorEmailLine4,
                EmailLine5 = AppResources.SendGridContributorEmailLine5,
                EmailLine6 = AppResources.SendGridContributorEmailLine6,
                EmailFooterLine1 = AppResources.SendGridContributorEmailFooterLine1,
                EmailFooterLine2 = AppResources.SendGridContributorEmailFooterLine2,
                EmailFooterLine3 = AppResources.SendGridContributorEmailFooterLine3,
            };

            // Template data is serialized with the JsonProperty names above as the dynamic
            // template data.
            msg.SetTemplateData(mailTemplateData);

            // The response is not checked, so a rejected send does not throw here.
            await client.SendEmailAsync(msg);
        }

        /// <summary>
        /// Sends to the address in userProfile, so the profile must carry both Email and FirstName.
        /// projectURL reaches the template only through ProjectHagercadURL.
        /// </summary>
        public async Task SendTransactionalEmailAsync(IUserProfile userProfile, string projectURL)
        {
            // Same key resolution as in SendEmailToContributorAsync; a change to how the key is
            // found must be made in both methods.
            var apiKey = Environment.GetEnvironmentVariable(ConstantSendGridAPkeyName);
            if (apiKey == null)
            {
                apiKey = ConstantSendGridAPIkey;
            }

            // Same host and fresh client as the contributor path; only the recipient, template id
            // and data class differ.
            var client = new SendGridClient(apiKey, _optionRepository.MailBaseUri);
            var msg = new SendGridMessage();
            msg.SetFrom(new EmailAddress(ConstantBrarorenInfoEmail));
            // The mail goes to the signed-in user's own address, which is also passed to the
            // template.
            msg.AddTo(new EmailAddress(userProfile.Email));
            // Uses the transactional template, whose placeholders must match MailTemplateData
            // rather than MailContributorTemplateData.
            msg.SetTemplateId(ConstantSendGridTemplateId);

            // Uses MailTemplateData, which has a phone field and a project link that the
            // contributor template lacks.
            var mailTemplateData = new MailTemplateData
            {
                ProjectHagercadURL = projectURL,
                BrarorenWebsite = _clientProduct.LinkBrarorenWebsite,
                Title = AppResources.SendGridEmailTitle,
                HelloMessage = AppResources.SendGridEmailHello,
                FirstName = userProfile.FirstName,
                Email = userProfile.Email,
                EmailLine1 = AppResources.SendGridEmailLine1,
                ButtonText = AppResources.SendGridEmailButtonText,
                EmailLine2 = AppResources.SendGridEmailLine2,
                EmailLine3 = AppResources.SendGridEmailLine3,
                EmailLine4 = AppResources.SendGridEmailLine4,
                Phone = AppResources.SendGridPhone,
                EmailLine5 = AppResources.SendGridEmailLine5,
                EmailLine6 = AppResources.SendGridEmailLine6,
                EmailFooterLine1 = AppResources.SendGridEmailFooterLine1,
                EmailFooterLine2 = AppResources.SendGridEmailFooterLine2,
                EmailFooterLine3 = AppResources.SendGridEmailFooterLine3,
            };

            msg.SetTemplateData(mailTemplateData);

            // ConfigureAwait(false) means nothing after this await may rely on the UI context.
            await client.SendEmailAsync(msg).ConfigureAwait(false);
        }
    }
}
