/*
 * Extends IRepositoryBase<ConnectionHub> with writes that return a plain Task, and reads by a
 * personalId string, in full, or by a DateTime range.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IConnectionHubRepository : IRepositoryBase<ConnectionHub>
    {
        Task Incluir(ConnectionHub connectionHub);
        Task Alterar(ConnectionHub connectionHub);
        /// <summary>
        /// Takes an empresaId rather than a ConnectionHub or its id.
        /// </summary>
        Task Excluir(int empresaId);
        /// <summary>
        /// Checks a personalId together with an EDeviceType, whereas BuscarPor takes the personalId
        /// alone.
        /// </summary>
        Task<bool> Existe(string personalId, EDeviceType deviceType);
        Task<ConnectionHub> BuscarPor(string personalId);
        Task<ICollection<ConnectionHubOutputDTO>> BuscarTodos();
        Task<ICollection<ConnectionHubOutputDTO>> BuscarPor(DateTime dataInicial, DateTime dataFinal);
    }
}
