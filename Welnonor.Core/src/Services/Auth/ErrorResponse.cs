namespace Welnonor.Services.Auth
{
    /// <summary>
    /// Error response.
    /// </summary>
    public class ErrorResponse
    {
        #region Properties

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        public string Error { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
        #endregion
    }
}
