using System;

namespace Assets.Scripts.Shared
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Calls the action when it isn't null.
        /// </summary>
        public static void CallAction<T>(this Action<T> action, T value)
        {
            if (action != null)
                action(value);
        }
    }
}
