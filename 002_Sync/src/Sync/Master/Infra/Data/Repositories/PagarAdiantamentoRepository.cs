/*
 * Lists one store's supplier advance payments made within a date range, ordered by payment date.
 * The supplier name comes from fornecedor, and the entry type is reached through the installment
 * the advance is linked to. Nulls from these left joins are replaced with fixed defaults, so each
 * row maps to a complete DemonstrativoFinanceiroPagarAdiantamentoOutputDTO.
 */
using Npgsql;
using NpgsqlTypes;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.DTOs;

namespace Sync.Master.Infra.Data.Repositories;

public class PagarAdiantamentoRepository : RepositoryBase, IPagarAdiantamentoRepository
{
    public Task<List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>> BuscarPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var result = new List<DemonstrativoFinanceiroPagarAdiantamentoOutputDTO>();
            using var conn = new NpgsqlConnection(AppConnection.ConnectionString);
            conn.Open();

            // An advance linked to two installments comes back as two rows with the same value.
            // One linked to none still appears, with null entry-type columns. Only rows whose
            // id_situacaopagaradiantamento is 1 are kept.
            string strsql = $"SELECT a.id, a.id_loja, a.id_fornecedor, f.razaosocial, a.numerodocumento, " +
                            $"x.id_tipoentrada, t.descricao, " +
                            $"a.datapagamento, COALESCE(a.valor, 0) AS valor, a.observacao " +
                            $"FROM pagaradiantamento a " +
                            $"LEFT JOIN fornecedor f ON f.id = a.id_fornecedor " +
                            $"LEFT JOIN pagarfornecedorparcelaadiantamento pf ON pf.id_pagaradiantamento = a.id " +
                            $"LEFT JOIN pagarfornecedorparcela fp ON fp.id = pf.id_pagarfornecedorparcela " +
                            $"LEFT JOIN pagarfornecedor x ON x.id = fp.id_pagarfornecedor " +
                            $"LEFT JOIN tipoentrada t ON t.id = x.id_tipoentrada " +
                            $"WHERE a.id_loja = @id_loja AND a.datapagamento BETWEEN @dataInicial AND @dataFinal " +
                            $"AND a.id_situacaopagaradiantamento = 1 ORDER BY a.datapagamento";

            using var cmd = new NpgsqlCommand(strsql, conn);
            cmd.Parameters.AddWithValue("id_loja", id_loja);
            // BETWEEN includes both ends, and with times removed, an advance paid on the day of
            // dataFinal is included.
            cmd.Parameters.AddWithValue("dataInicial", NpgsqlDbType.Date, dataInicial.Date);
            cmd.Parameters.AddWithValue("dataFinal", NpgsqlDbType.Date, dataFinal.Date);
            using var dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // Missing joins become 0, "NAO INFORMADO" or "ADIANTAMENTO FORNECEDOR", and valor
                // is already coalesced to 0 in SQL. Numerodocumento and observacao are read with
                // no null check, so they must hold values.
                result.Add(
                    new DemonstrativoFinanceiroPagarAdiantamentoOutputDTO
                    {
                        Id = dr.GetInt32(0),
                        Id_Loja = dr.GetInt32(1),
                        Id_Fornecedor = dr.IsDBNull(2) ? 0 : dr.GetInt32(2),
                        RazaoSocial = dr.IsDBNull(3) ? "NAO INFORMADO" : dr.GetString(3),
                        NumeroDocumento = dr.GetInt32(4),
                        Id_TipoEntrada = dr.IsDBNull(5) ? 0 : dr.GetInt32(5),
                        Descricao = dr.IsDBNull(6) ? "ADIANTAMENTO FORNECEDOR" : dr.GetString(6),
                        DataPagamento = dr.GetDateTime(7),
                        Valor = dr.GetDecimal(8),
                        Observacao = dr.GetString(9)
                    });
            }

            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            // Any failure, including a null in an unchecked column, reaches callers as a plain
            // Exception holding only the original message.
            throw new Exception(ex.Message);
        }
    }
}
