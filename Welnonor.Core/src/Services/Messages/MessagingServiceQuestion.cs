using System;

namespace Welnonor.Services.Messages
{
    /// <summary>
    /// Messaging service question.
    /// </summary>
    public class MessagingServiceQuestion
    {
        #region Methods

        /// <summary>
        /// Init this instance.
        /// </summary>
        public static void Init()
        {
            // The local value is never read. OnCompleted takes a bool, so the two labels Positive
            // and Negative map onto true and false answers.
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
        /// Gets or sets the question.
        /// </summary>
        /// <value>The question.</value>
        public string Question { get; set; }

        /// <summary>
        /// Gets or sets the positive.
        /// </summary>
        /// <value>The positive.</value>
        public string Positive { get; set; }

        /// <summary>
        /// Gets or sets the negative.
        /// </summary>
        /// <value>The negative.</value>
        public string Negative { get; set; }

        /// <summary>
        /// Gets or sets the on completed.
        /// </summary>
        /// <value>The on completed.</value>
        public Action<bool> OnCompleted { get; set; }
        #endregion
    }
}
