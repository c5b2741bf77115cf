/*
 * Passes date queries for Consistencia records straight through to the repository. Failures are
 * rethrown as a plain Exception carrying only the original message, without its type or stack
 * trace.
 */
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Entities;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

public class ConsistenciaAppService(IConsistenciaRepository consistenciaRepository) : AppServiceBase, IConsistenciaAppService
{
    private readonly IConsistenciaRepository _consistenciaRepository = consistenciaRepository;

    public async Task<List<Consistencia>> BuscarPor(DateTime data)
    {
        try
        {
            return await _consistenciaRepository.BuscarPor(data);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    public async Task<List<Consistencia>> BuscarPor(DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            // The start date is compared by calendar day only. If it falls on today at any hour,
            // it is replaced by yesterday at midnight. For example, today at 15:30 becomes
            // yesterday at 00:00, while any other day is left unchanged.
            dataInicial = dataInicial.ToShortDateString() == DateTime.Today.ToShortDateString() ? DateTime.Today.AddDays(-1) : dataInicial;

            return await _consistenciaRepository.BuscarPor(dataInicial, dataFinal);
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
}
