/*
 * Keeps one service per exact runtime type in a dictionary.
 */
using System;
using System.Collections.Generic;

namespace Components.Services
{
    public class ServiceContainer : IServiceContainer
    {
        private readonly Dictionary<Type, object> m_dServices = new Dictionary<Type, object>();

        public void Register(object service)
        {
            // The key is the object's own type, so resolving by a base or interface type gives
            // null. Null throws here.
            m_dServices[service.GetType()] = service;
        }

        public void Unregister<T>()
        {
            m_dServices.Remove(typeof(T));
        }

        public T Resolve<T>() where T : class
        {
            m_dServices.TryGetValue(typeof(T), out object service);
            // Missing keys give null.
            return service as T;
        }

        public void Clear()
        {
            m_dServices.Clear();
        }
    }
}
