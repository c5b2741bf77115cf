/*
 * Forwards date-based Consistencia lookups to the injected repository and rethrows any failure as
 * a plain Exception with the same message. Before querying, the range overload moves a start date
 * of today back to yesterday.
 */
using Sync.AppServices.Interfaces;
using Sync.Master.Entities;
using Sync.Master.Infra.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sync.AppServices.Services
{
    public class ConsistenciaAppService : AppServiceBase, IConsistenciaAppService
    {

        private readonly IConsistenciaRepository _consistenciaRepository;

        public ConsistenciaAppService(IConsistenciaRepository consistenciaRepository)
        {
            _consistenciaRepository = consistenciaRepository;
        }

        public async Task<List<Consistencia>> BuscarPor(DateTime data)
        {
            try
            {
                return await _consistenciaRepository.BuscarPor(data);
            }
            catch (Exception ex)
            {
                // Callers get only the message, not the original exception type or its stack
                // trace.
                throw new Exception(ex.Message);
            }
        }

        public async Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
        {
            try
            {   
                // The check compares calendar days only, so a start of today at 14:30 becomes
                // yesterday at 00:00, and any other start passes through unchanged.
                dataInicial = (dataInicial.ToShortDateString() == DateTime.Today.ToShortDateString() ? DateTime.Today.AddDays(-1) : dataInicial);

                return await _consistenciaRepository.BuscarPor(dataInicial, dataFinal);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
