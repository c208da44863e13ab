// Stand-in for the Funq IoC container (not served by any registry): only the members that the
// project calls. Registrations are singletons per container, created on first resolve, and the
// container disposes those it created.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Funq
{
    public class Container : IDisposable
    {
        private readonly Dictionary<Tuple<Type, string>, Func<Container, object>> _factories = new Dictionary<Tuple<Type, string>, Func<Container, object>>();
        private readonly Dictionary<Tuple<Type, string>, object> _instances = new Dictionary<Tuple<Type, string>, object>();

        public void Register<TService>(Func<Container, TService> factory)
        {
            lock (_factories)
            {
                var key = Tuple.Create(typeof(TService), (string)null);
                _factories[key] = c => factory(c);
                _instances.Remove(key);
            }
        }

        public TService Resolve<TService>()
        {
            return ResolveNamed<TService>(null);
        }

        public TService TryResolve<TService>()
        {
            object instance;
            return TryResolve(Tuple.Create(typeof(TService), (string)null), out instance) ? (TService)instance : default(TService);
        }

        public TService ResolveNamed<TService>(string name)
        {
            object instance;
            if (!TryResolve(Tuple.Create(typeof(TService), name), out instance))
            {
                throw new InvalidOperationException(String.Format("Required dependency of type {0}{1} could not be resolved.",
                    typeof(TService).FullName, name == null ? String.Empty : " named " + name));
            }
            return (TService)instance;
        }

        private bool TryResolve(Tuple<Type, string> key, out object instance)
        {
            // The lock is re-entrant, so a factory may resolve other services.
            lock (_factories)
            {
                Func<Container, object> factory;
                if (_instances.TryGetValue(key, out instance))
                {
                    return true;
                }
                if (!_factories.TryGetValue(key, out factory))
                {
                    return false;
                }
                _instances[key] = instance = factory(this);
                return true;
            }
        }

        public void Dispose()
        {
            List<object> instances;
            lock (_factories)
            {
                instances = new List<object>(_instances.Values);
                _instances.Clear();
            }
            foreach (IDisposable disposable in instances.Reverse<object>().OfType<IDisposable>())
            {
                disposable.Dispose();
            }
        }
    }
}
