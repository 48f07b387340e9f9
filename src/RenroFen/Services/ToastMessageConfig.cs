/*
 * Settings for showing one toast: title, message, icon, an action to run, error styling, and an
 * optional duration that is null when not given.
 */
using System;

namespace RenroFen.Services
{
    public class ToastMessageConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Icon { get; set; }
        public Action ToastAction { get; set; }
        public bool IsErrorToast { get; set; }
        public int? Duration { get; set; }
    }
}
