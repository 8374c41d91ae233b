using System;

namespace Welnonor.Services.Messages
{
    /// <summary>
    /// Messaging service alert.
    /// </summary>
    public class MessagingServiceAlert
    {
        #region Methods

        /// <summary>
        /// Init this instance.
        /// </summary>
        public static void Init()
        {
            // The local value is never read; the method has no effect beyond being callable, and
            // nothing else in this class depends on it.
            var now = DateTime.UtcNow;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the cancel.
        /// </summary>
        /// <value>The cancel.</value>
        public string Cancel { get; set; }

        /// <summary>
        /// Gets or sets the on completed.
        /// </summary>
        /// <value>The on completed.</value>
        public Action OnCompleted { get; set; }
        #endregion
    }
}
