/*
 * Event data that reports an API service status type; CustomLabel is an empty string when the
 * constructor gets no label.
 */
using System;

namespace DataLayer.Storage.Infrastructure
{
    public class ApiServiceStatusEventArgs : EventArgs
    {
        public ApiServiceStatusEventArgs(ApiServiceStatusType statusType, string customLabel = "")
        {
            this.StatusType = statusType;
            this.CustomLabel = customLabel;
        }

        public ApiServiceStatusType StatusType { get; private set; }

        public string CustomLabel { get; private set; }
    }
}
