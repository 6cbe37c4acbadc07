/*
 * A DLNA server that is initialized asynchronously and can be closed or disposed.
 */
using System;
using System.Threading.Tasks;

namespace SmartView2.Core
{
    public interface IDlnaServer : IDisposable
    {
        Task InitializeAsync();

        void Close();
    }
}
