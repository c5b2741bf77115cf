/*
 * Builds daily sales summaries for one store from atacarejo.venda and its items.
 * BuscarGerencialPor groups a date range into one row per emission day, with gross sales,
 * discounts, and cost with and without tax. BuscarPor breaks a single day down by mercadologico
 * category at a chosen level, with net sales and cost with tax. Both count only sales whose
 * id_situacaovenda is 3 and whose id_notasaida is null, bind the store and dates as parameters,
 * and return completed Tasks of DTOs whose Id is set to 0.
 */
using Sync.Master.Infra.Data.Interfaces;
using Sync.Master.Infra.Data.Configurations;
using Sync.Master.DTOs;
using Npgsql;

namespace Sync.Master.Infra.Data.Repositories;

public class VendaAtacarejoRepository : RepositoryBase, IVendaAtacarejoRepository
{
    public Task<List<DemonstrativoGerencialVendaAtacarejoOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var listRetorno = new List<DemonstrativoGerencialVendaAtacarejoOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                // Gross sales add each item's discount back onto its total, so an item with
                // valortotal 90 and valordesconto 10 adds 100 to vendabruta and 10 to
                // valordesconto. Cost multiplies unit cost by quantity, is summed per day and is
                // then rounded to two places: items of 2.345 x 3 and 1.10 x 2 give 7.035 + 2.20 =
                // 9.235, which rounds to 9.24. Grouping by id_situacaovenda splits nothing,
                // because the filter fixes it to 3.
                using (var cmd = new NpgsqlCommand(@"SELECT v.id_loja, f.razaosocial,v.datahoraemissao::date AS dataemissao, SUM(i.valortotal + i.valordesconto) AS vendabruta, SUM(i.valordesconto) AS valordesconto, ROUND(SUM(i.custocomimposto * i.quantidade), 2) AS custocomimposto, ROUND(SUM(i.custosemimposto * i.quantidade), 2) AS custosemimposto FROM atacarejo.venda v LEFT JOIN atacarejo.vendaitem i ON v.id = i.id_venda LEFT JOIN loja l ON l.id = v.id_loja LEFT JOIN fornecedor f ON f.id = l.id_fornecedor WHERE v.id_loja = @id_loja AND v.datahoraemissao BETWEEN @dataInicial::date AND @dataFinal::date AND id_situacaovenda = 3 AND id_notasaida isnull GROUP BY v.id_loja, v.datahoraemissao::date, f.razaosocial, v.id_situacaovenda ORDER BY v.id_loja, v.datahoraemissao::date", conn))
                {
                    cmd.Parameters.AddWithValue("@id_loja", id_loja);
                    // Dates are sent as yyyy-MM-dd text and cast to date in the SQL, so any time
                    // of day in the arguments is dropped.
                    cmd.Parameters.AddWithValue("@dataInicial", dataInicial.ToString("yyyy-MM-dd"));
                    cmd.Parameters.AddWithValue("@dataFinal", dataFinal.ToString("yyyy-MM-dd"));

                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            listRetorno.Add(new DemonstrativoGerencialVendaAtacarejoOutputDTO
                            {
                                Id = 0,
                                Id_Loja = oReader.GetInt32(0),
                                RazaoSocial = oReader.IsDBNull(1) ? null : oReader.GetString(1),
                                DataEmissao = oReader.GetDateTime(2),
                                VendaBruta = oReader.GetDecimal(3),
                                ValorDesconto = oReader.GetDecimal(4),
                                CustoComImposto = oReader.GetDecimal(5),
                                CustoSemImposto = oReader.GetDecimal(6)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public Task<List<VendaCustoAtacarejoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var listRetorno = new List<VendaCustoAtacarejoMercadologicoOutputDTO>();

            using (var conn = new NpgsqlConnection(AppConnection.ConnectionString))
            {
                conn.Open();

                string sqlNivel = string.Empty;

                // Only levels 1, 2 and 3 choose a query; any other nivel leaves sqlNivel empty.
                switch(nivel)
                {
                    // Each deeper level matches one more mercadologico column between product and
                    // category, and the WHERE clause keeps only category rows of that level. At
                    // level 2, for example, a product with mercadologico1 4 and mercadologico2 7
                    // is summed under the level-2 rows that hold both values. Because m.nivel is
                    // tested in WHERE, items whose product has no matching category drop out
                    // despite the LEFT JOIN.
                    case 1:
                        sqlNivel = @"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.datahoraemissao::date AS dataemissao, SUM(i.valortotal) AS vendaliquida, ROUND(SUM(i.custocomimposto * i.quantidade), 2) AS custocomimposto FROM atacarejo.venda v LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id LEFT JOIN public.produto p ON p.id = i.id_produto LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 WHERE v.id_loja = @id_loja AND v.datahoraemissao::date = @data::date AND m.nivel = 1 AND v.id_situacaovenda = 3 AND v.id_notasaida isnull GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 2:
                        sqlNivel = @"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.datahoraemissao::date AS dataemissao, SUM(i.valortotal) AS vendaliquida, ROUND(SUM(i.custocomimposto * i.quantidade), 2) AS custocomimposto FROM atacarejo.venda v LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id LEFT JOIN public.produto p ON p.id = i.id_produto LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 WHERE v.id_loja = @id_loja AND v.datahoraemissao::date = @data::date AND m.nivel = 2 AND v.id_situacaovenda = 3 AND v.id_notasaida isnull GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel ORDER BY m.id";
                        break;
                    case 3:
                        sqlNivel = @"SELECT v.id_loja, m.id AS id_mercadologico, m.nivel, v.datahoraemissao::date AS dataemissao, SUM(i.valortotal) AS vendaliquida, ROUND(SUM(i.custocomimposto * i.quantidade), 2) AS custocomimposto FROM atacarejo.venda v LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id LEFT JOIN public.produto p ON p.id = i.id_produto LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3 WHERE v.id_loja = @id_loja AND v.datahoraemissao::date = @data::date AND m.nivel = 3 AND v.id_situacaovenda = 3 AND v.id_notasaida isnull GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel ORDER BY m.id";
                        break;
                }

                using (var cmd = new NpgsqlCommand(sqlNivel, conn))
                {
                    cmd.Parameters.AddWithValue("@id_loja", id_loja);
                    // The emission timestamp is cast to date and compared with this day, so every
                    // sale on that calendar day is included.
                    cmd.Parameters.AddWithValue("@data", data.ToString("yyyy-MM-dd"));

                    using (var oReader = cmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            // Vendaliquida sums valortotal without adding the discount back,
                            // unlike the gross figure in BuscarGerencialPor.
                            listRetorno.Add(new VendaCustoAtacarejoMercadologicoOutputDTO
                            {
                                Id = 0,
                                Id_Loja = oReader.GetInt32(0),
                                Id_Mercadologico = oReader.GetInt32(1),
                                Nivel = oReader.GetInt32(2),
                                Data = oReader.GetDateTime(3),
                                VendaLiquida = oReader.GetDecimal(4),
                                CustoComImposto = oReader.GetDecimal(5)
                            });
                        }
                    }
                }

                return Task.FromResult(listRetorno);
            }
        }
        catch (Exception e)
        {
            // Rethrows with the message only, without the original exception.
            throw new Exception(e.Message);
        }
    }
}
