/*
 * A disposable controller contract that keeps services by type and exposes an event publisher.
 */
using System;

namespace VelteNor.Common.Interfaces
{
    public interface IController : IServiceProvider, IDisposable
    {
        IEventPublisher EventPublisher { get; }
        void AddService<T>(T instance);
        T GetService<T>();
    }
}
