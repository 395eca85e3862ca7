namespace MelbeVik.Interfaces
{
    public interface IJavascriptObjectResolver
    {
        /// <summary>
        /// Tries to resolve an object in browsers that require binding
        /// </summary>
        /// <param name="objectName">The name of the object</param>
        /// <param name="handler">The delegate of the object when found, otherwise null</param>
        bool TryResolve(string objectName, out object? handler);
    }
}
