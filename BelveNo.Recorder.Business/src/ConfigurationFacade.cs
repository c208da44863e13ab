using BelveNo.Recorder.Business.Configuration;

namespace BelveNo.Recorder.Business
{
    /// <summary>
    /// Business facade operations for the Configuration module.
    /// </summary>
    public static class ConfigurationFacade
    {
        #region Public methods

        /// <summary>
        /// Gets the int value of the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>Value.</returns>
        public static int GetIntValue(string key)
        {
            // Each facade call builds a fresh operation object, so no state is shared between
            // calls.
            return new GetIntValueOperation().Execute(key);
        }

        /// <summary>
        /// Gets the string value of the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>Value.</returns>
        public static string GetStringValue(string key)
        {
            return new GetStringValueOperation().Execute(key);
        }

        /// <summary>
        /// Gets the boolean value of the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>Value.</returns>
        public static bool GetBooleanValue(string key)
        {
            return new GetBooleanValueOperation().Execute(key);
        }

        /// <summary>
        /// Sets the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetIntValue(string key, int value)
        {
            // The int is boxed and passed to the object-typed set operation, the same one used for
            // booleans.
            new SetObjectValueOperation().Execute(key, value);
        }

        /// <summary>
        /// Sets the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetStringValue(string key, string value)
        {
            // Strings go through their own set operation rather than the object-typed one.
            new SetStringValueOperation().Execute(key, value);
        }

        /// <summary>
        /// Sets the given configuration value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void SetBooleanValue(string key, bool value)
        {
            new SetObjectValueOperation().Execute(key, value);
        }

        /// <summary>
        /// Sets the given configuration value if it was not set.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void EnsureIntValue(string key, int value)
        {
            // Int, string and boolean ensure calls all end in one private helper that takes the
            // value as object.
            EnsureObjectValue(key, value);
        }

        /// <summary>
        /// Sets the given configuration value if it was not set.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void EnsureStringValue(string key, string value)
        {
            EnsureObjectValue(key, value);
        }

        /// <summary>
        /// Sets the given configuration value if it was not set.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public static void EnsureBooleanValue(string key, bool value)
        {
            EnsureObjectValue(key, value);
        }

        /// <summary>
        /// Converts the given local path to an UNC path.
        /// </summary>
        /// <param name="localPath">The local path.</param>
        /// <returns>The UNC path.</returns>
        public static string ConvertLocalPathToUnc(string localPath)
        {
            return new ConvertLocalPathToUncOperation().Execute(localPath);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Common path for all Ensure calls. The value arrives boxed, so the operation sees its
        /// runtime type.
        /// </summary>
        private static void EnsureObjectValue(string key, object value)
        {
            new EnsureObjectValueOperation().Execute(key, value);
        }

        #endregion
    }
}
