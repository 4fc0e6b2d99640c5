/*
 * Exception types that signal HTTP-style outcomes: no content, not found, and validation failure
 * carrying a list of ErrorModel entries.
 */
using System;
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class HttpNoContentException : Exception
    {
        public HttpNoContentException()
        {
        }
    }

    public class HttpNotFoundException : Exception
    {
        public HttpNotFoundException()
        {
        }
    }

    public class HttpValidationException : Exception
    {
        private readonly List<ErrorModel> errors = new List<ErrorModel>();

        public HttpValidationException(List<ErrorModel> errors)
        {
            this.errors = errors;
        }

        /// <summary>
        /// Returns the same list the constructor received, not a copy, so changes on either side
        /// show through; a null argument gives a null Errors.
        /// </summary>
        public List<ErrorModel> Errors { get { return errors; } }
    }

}
