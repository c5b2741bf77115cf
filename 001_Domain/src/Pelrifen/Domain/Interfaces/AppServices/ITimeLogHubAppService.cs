/*
 * Declares asynchronous TimeLogHub operations. A Registrar write takes no UserAuthDTO. The reads
 * fetch a hub by personalId, settings by empresaId, and TimeLogHubDTO collections either in full
 * or by a DateTime range.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface ITimeLogHubAppService
    {
        Task<bool> Registrar(TimeLogHub timeLogHub);
        Task<TimeLogHub> BuscarConnectionHubPor(string personalId);
        /// <summary>
        /// The two BuscarEmpresaKeyPor overloads are chosen by argument type: an int empresaId or a
        /// string chave.
        /// </summary>
        Task<EmpresaKey> BuscarEmpresaKeyPor(int empresaId);
        Task<EmpresaKey> BuscarEmpresaKeyPor(string chave);
        Task<ICollection<SettingOutputDTO>> BuscarSettingPor(int empresaId);
        Task<ICollection<TimeLogHubDTO>> BuscarTodos();
        Task<ICollection<TimeLogHubDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}
