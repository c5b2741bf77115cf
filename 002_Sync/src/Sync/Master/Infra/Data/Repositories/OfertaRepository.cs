/*
 * Reads offers for a set of stores within a date window from public.oferta and returns them as
 * OfertaDTO objects. GetListAnalytics forwards its filter to BuscarPor and turns a null store list
 * into an empty array, which ANY never matches, so the result is an empty list.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;

namespace Sync.Master.Infra.Data.Repositories;

public class OfertaRepository : RepositoryBase, IOfertaRepository
{
    public Task<List<OfertaDTO>> BuscarPor(List<int> lojasId, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var result = new List<OfertaDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();

            // Grouping by every selected column merges an offer repeated identically across
            // several of the stores into one row. An offer is kept only if it lies wholly inside
            // the window, so one starting before dataInicial or ending after dataFinal is dropped.
            string strsql = $"SELECT o.id_produto, o.datainicio, o.datatermino, o.precooferta, " +
                            $"o.preconormal FROM public.oferta o WHERE o.id_loja = ANY(@lojasId)" +
                            $" AND o.datainicio >= @dataInicial AND o.datatermino <= @dataFinal" +
                            $" GROUP BY o.id_produto, o.datainicio, o.datatermino, o.precooferta, o.preconormal" +
                            $" ORDER BY o.id_produto, o.datainicio";

            using var cmd = new NpgsqlCommand(strsql, conn);
            cmd.Parameters.AddWithValue("lojasId", lojasId.ToArray());
            // Both bounds are sent as dates with the time part removed, so a dataFinal late in the
            // day still admits offers ending on that day.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            using var dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                result.Add(
                    new OfertaDTO
                    {
                        Id_Produto = dr.GetInt32(0),
                        DataInicio = dr.GetDateTime(1),
                        DataTermino = dr.GetDateTime(2),
                        PrecoOferta = dr.GetDecimal(3),
                        PrecoNormal = dr.GetDecimal(4)
                    });
            }

            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            // Callers get a plain Exception carrying only the original message, not its type or
            // stack.
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// The offers block of AnalyticsAppService.GetReports: the offers of filter.LojasId in the period.
    /// </summary>
    public Task<List<OfertaDTO>> GetListAnalytics(Pelrifen.Domain.Filters.AnalyticsHubFilter filter) => BuscarPor(filter.LojasId ?? [], filter.DataInicial, filter.DataFinal);
}
