/*
 * Records a connection for a company: an optional store id, a personal id, the device type, a
 * version string and the time of the last connection.
 */
using Pelrifen.Domain.Enums;
using System;

namespace Pelrifen.Domain.Entities
{
    public class ConnectionHub
    {
        public int Id { get; set; }
        public int EmpresaId { get; set; }
        /// <summary>
        /// Nullable, yet a new instance starts at 0 rather than null.
        /// </summary>
        public int? LojaId { get; set; } = 0;
        public string PersonalId { get; set; }
        public EDeviceType DeviceType { get; set; }
        public string Version { get; set; }
        public DateTime LastConnection { get; set; }
        public virtual Empresa Empresa { get; set; }
    }
}
