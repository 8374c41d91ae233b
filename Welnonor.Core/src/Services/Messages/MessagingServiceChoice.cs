using System;

namespace Welnonor.Services.Messages
{
    /// <summary>
    /// Messaging service choice.
    /// </summary>
    public class MessagingServiceChoice
    {
        #region Methods

        /// <summary>
        /// Init this instance.
        /// </summary>
        public static void Init()
        {
            // The local value is never read. Items is an array of option labels; OnCompleted
            // receives a string for the chosen option.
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
        /// Gets or sets the cancel.
        /// </summary>
        /// <value>The cancel.</value>
        public string Cancel { get; set; }

        /// <summary>
        /// Gets or sets the destruction.
        /// </summary>
        /// <value>The destruction.</value>
        public string Destruction { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>The items.</value>
        public string[] Items { get; set; }

        /// <summary>
        /// Gets or sets the on completed.
        /// </summary>
        /// <value>The on completed.</value>
        public Action<string> OnCompleted { get; set; }
        #endregion
    }
}
