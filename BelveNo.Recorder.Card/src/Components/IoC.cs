/*
 * Holds one process-wide SimpleInjector container behind a lazily created singleton, which the
 * nested class's static constructor builds on first access. The container must be assigned through
 * Container before Get is used.
 */
using SimpleInjector;

namespace BelveNo.Recorder.Card.Components
{
    class IoC
    {
        private Container _container;

        private IoC()
        {
        }

        public static Container Container
        {
            get { return SingletonInstance._container; }
            set { SingletonInstance._container = value; }
        }

        /// <summary>
        /// If no container has been assigned, _container is null and this throws
        /// NullReferenceException.
        /// </summary>
        public static T Get<T>() where T : class
        {
            return SingletonInstance._container.GetInstance<T>();
        }

        private static IoC SingletonInstance
        {
            get
            {
                return Nested.instance;
            }
        }

        class Nested
        {
            static Nested()
            {
                instance = new IoC();
            }

            internal static readonly IoC instance;
        }
    }
}
