/*
 * Generic wrappers that use the type argument as the service key for IServiceProvider and
 * IServiceContainer.
 */
using System;
using System.ComponentModel.Design;
using System.Dynamic;

namespace VelteNor.Common
{
    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider serviceProvider)
        {
            // A registered object that is not a T throws InvalidCastException, and a null result
            // throws when T is a value type.
            return (T) serviceProvider.GetService(typeof (T));
        }

        public static void AddService<T>(this IServiceContainer serviceContainer, T instance)
        {
            serviceContainer.AddService(typeof(T), instance);
        }
    }
}
