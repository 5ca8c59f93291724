namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Utilities for the <see cref="CommonTypes"/> namespace. 
    /// </summary>
    public class CommonTypesUtil
    {
        /// <summary>
        /// Determines if the status code represents a successful
        /// operation or not.
        /// </summary>
        /// <param name="status">The status code to test.</param>
        public static bool StatusIsSuccess(ResponseStatus status)
        {
            // Only strictly positive codes count as success; zero and negative codes are failures.
            return (int)status > 0;
        }
    }
}
