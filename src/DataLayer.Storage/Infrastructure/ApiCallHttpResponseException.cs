/*
 * Exception for a failed HTTP call that carries the response status code and the body text; the
 * body text also becomes the exception message.
 */
using System;
using System.Net;

namespace DataLayer.Storage.Infrastructure
{
    public class ApiCallHttpResponseException : Exception
    {
        public ApiCallHttpResponseException(HttpStatusCode statusCode, string content) : base(content)
        {
            this.StatusCode = statusCode;
            this.Content = content;
        }

        public HttpStatusCode StatusCode { get; private set; }

        public string Content { get; private set; }
    }
}
