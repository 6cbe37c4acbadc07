/*
 * A media user identified by its own Guid and a server Guid.
 */
using System;

namespace SmartView2.Core
{
    public interface IMediaUser
    {
        Guid Id { get; set; }

        Guid ServerID { get; set; }
    }
}
