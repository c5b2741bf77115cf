/*
 * Builds per-day sales summaries for one store from atacarejo.venda and its items.
 * BuscarGerencialPor totals gross sales, discounts and costs for each emission day in a date
 * range. BuscarPor breaks one day's net sales and cost down by mercadologico at level 1, 2 or 3.
 * Both keep only sales with id_situacaovenda 3 and no id_notasaida, open their own connection, map
 * rows by ordinal into DTOs and return an already-completed task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrifen.Sync.Base.Infra.Repositories.Base;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.Infra.Data.Configurations;
using Pelrifen.Sync.Master.Interfaces.Repositories;
using Npgsql;

namespace Pelrifen.Sync.Master.Infra.Data.Repositories;

public class VendaAtacarejoRepository : RepositoryBase, IVendaAtacarejoRepository
{
    public Task<List<DemonstrativoGerencialVendaAtacarejoOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal)
    {
        try
        {
            var listDTO = new List<DemonstrativoGerencialVendaAtacarejoOutputDTO>();

            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            // Adding valordesconto back to valortotal gives the pre-discount amount: an item with
            // valortotal 90 and valordesconto 10 adds 100 to vendabruta and 10 to valordesconto.
            // Costs are unit cost times quantidade, summed and then rounded to two places, so
            // 1.234 × 3 = 3.702 is reported as 3.70. Grouping by the emission timestamp cast to
            // date gives one row per store per day. id_situacaovenda is fixed at 3 by the filter,
            // so listing it in GROUP BY splits nothing.
            const string textSQL =
                """
                    SELECT
                        v.id_loja,
                        f.razaosocial,
                        v.datahoraemissao::date AS dataemissao,
                        SUM(i.valortotal + i.valordesconto) AS vendabruta,
                        SUM(i.valordesconto) AS valordesconto,
                        ROUND(SUM(i.custocomimposto * i.quantidade),2) AS custocomimposto,
                        ROUND(SUM(i.custosemimposto * i.quantidade),2) AS custosemimposto
                    FROM atacarejo.venda v
                    LEFT JOIN atacarejo.vendaitem i ON v.id = i.id_venda
                    LEFT JOIN loja l ON l.id = v.id_loja
                    LEFT JOIN fornecedor f ON f.id = l.id_fornecedor
                    WHERE v.id_loja = @id_loja
                    AND v.datahoraemissao BETWEEN @dataInicial::date AND @dataFinal::date
                    AND id_situacaovenda = 3
                    AND id_notasaida isnull
                    GROUP BY v.id_loja, v.datahoraemissao::date, f.razaosocial, v.id_situacaovenda
                    ORDER BY v.id_loja, v.datahoraemissao::date
                """;

            using var comando = new NpgsqlCommand(textSQL, conexao);

            comando.Parameters.AddWithValue("@id_loja", id_loja);
            // Dates are sent as yyyy-MM-dd text and cast to date in SQL, so any time of day on the
            // DateTime arguments is dropped.
            comando.Parameters.AddWithValue("@dataInicial", dataInicial.ToString("yyyy-MM-dd"));
            comando.Parameters.AddWithValue("@dataFinal", dataFinal.ToString("yyyy-MM-dd"));

            using var reader = comando.ExecuteReader();

            // RazaoSocial is the only column null-checked, because the LEFT JOINs to loja and
            // fornecedor give NULL when either row is missing. The sums are read as non-null
            // decimals. Id is set to 0, since the query selects no id.
            while (reader.Read())
                listDTO.Add(new DemonstrativoGerencialVendaAtacarejoOutputDTO
                {
                    Id = 0,
                    Id_Loja = reader.GetInt32(0),
                    RazaoSocial = reader.IsDBNull(1) ? null : reader.GetString(1),
                    DataEmissao = reader.GetDateTime(2),
                    VendaBruta = reader.GetDecimal(3),
                    ValorDesconto = reader.GetDecimal(4),
                    CustoComImposto = reader.GetDecimal(5),
                    CustoSemImposto = reader.GetDecimal(6)
                });

            return Task.FromResult(listDTO);
        }
        catch (Exception erro)
        {
            throw new Exception(erro.Message);
        }
    }

    public Task<List<VendaCustoAtacarejoMercadologicoOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data)
    {
        try
        {
            var listDTO = new List<VendaCustoAtacarejoMercadologicoOutputDTO>();

            using var conexao = new NpgsqlConnection(AppConnection.ConnectionString);
            conexao.Open();

            // Only nivel 1, 2 and 3 choose a query. Any other value leaves textSQL as the empty
            // string when the command is built.
            var textSQL = string.Empty;

            switch (nivel)
            {
                // Level 1 matches mercadologico on mercadologico1 alone, and m.nivel = 1 keeps
                // only top-level category rows. Because m.nivel is tested in WHERE, items whose
                // product has no matching category drop out, so this LEFT JOIN acts like an inner
                // join. vendaliquida sums valortotal without adding the discount back, unlike
                // vendabruta above.
                case 1:
                    textSQL =
                        """
                             SELECT
                                     v.id_loja,
                                     m.id AS id_mercadologico,
                                     m.nivel,
                                     v.datahoraemissao::date AS dataemissao,
                                     SUM(i.valortotal) AS vendaliquida,
                                     ROUND(SUM(i.custocomimposto * i.quantidade),2) AS custocomimposto
                             FROM atacarejo.venda v
                             LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id
                             LEFT JOIN public.produto p ON p.id = i.id_produto
                             LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1
                             WHERE
                                     v.id_loja = @id_loja
                             AND v.datahoraemissao::date = @data::date
                             AND m.nivel = 1
                             AND v.id_situacaovenda = 3
                             AND v.id_notasaida isnull
                             GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel
                             ORDER BY m.id
                         """;
                    break;
                // Matching on both mercadologico1 and mercadologico2 counts each item under the
                // level-2 category that shares both keys with its product.
                case 2:
                    textSQL =
                        """
                             SELECT
                                     v.id_loja,
                                     m.id AS id_mercadologico,
                                     m.nivel,
                                     v.datahoraemissao::date AS dataemissao,
                                     SUM(i.valortotal) AS vendaliquida,
                                     ROUND(SUM(i.custocomimposto * i.quantidade),2) AS custocomimposto
                             FROM atacarejo.venda v
                             LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id
                             LEFT JOIN public.produto p ON p.id = i.id_produto
                             LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2
                             WHERE
                                     v.id_loja = @id_loja
                             AND v.datahoraemissao::date = @data::date
                             AND m.nivel = 2
                             AND v.id_situacaovenda = 3
                             AND v.id_notasaida isnull
                             GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel
                             ORDER BY m.id
                         """;
                    break;
                // Level 3 adds mercadologico3 to the match, giving one row per level-3 category
                // sold that day.
                case 3:
                    textSQL =
                        """
                             SELECT
                                     v.id_loja,
                                     m.id AS id_mercadologico,
                                     m.nivel,
                                     v.datahoraemissao::date AS dataemissao,
                                     SUM(i.valortotal) AS vendaliquida,
                                     ROUND(SUM(i.custocomimposto * i.quantidade),2) AS custocomimposto
                             FROM atacarejo.venda v
                             LEFT JOIN atacarejo.vendaitem i ON i.id_venda = v.id
                             LEFT JOIN public.produto p ON p.id = i.id_produto
                             LEFT JOIN public.mercadologico m ON m.mercadologico1 = p.mercadologico1 AND m.mercadologico2 = p.mercadologico2 AND m.mercadologico3 = p.mercadologico3
                             WHERE
                                     v.id_loja = @id_loja
                             AND v.datahoraemissao::date = @data::date
                             AND m.nivel = 3
                             AND v.id_situacaovenda = 3
                             AND v.id_notasaida isnull
                             GROUP BY v.id_loja, v.datahoraemissao::date, m.id, m.nivel
                             ORDER BY m.id
                         """;
                    break;
            }

            using var comando = new NpgsqlCommand(textSQL, conexao);

            comando.Parameters.AddWithValue("@id_loja", id_loja);
            // One date compared with the emission timestamp cast to date covers the whole calendar
            // day, whatever time data carries.
            comando.Parameters.AddWithValue("@data", data.ToString("yyyy-MM-dd"));

            using var reader = comando.ExecuteReader();

            // Rows map by ordinal, with Data taken from dataemissao. The result holds one DTO per
            // category for the requested day, ordered by mercadologico id, each with Id fixed at
            // 0.
            while (reader.Read())
                listDTO.Add(new VendaCustoAtacarejoMercadologicoOutputDTO
                {
                    Id = 0,
                    Id_Loja = reader.GetInt32(0),
                    Id_Mercadologico = reader.GetInt32(1),
                    Nivel = reader.GetInt32(2),
                    Data = reader.GetDateTime(3),
                    VendaLiquida = reader.GetDecimal(4),
                    CustoComImposto = reader.GetDecimal(5)
                });

            return Task.FromResult(listDTO);
        }
        catch (Exception erro)
        {
            // As in the method above, failures are rethrown as a plain Exception carrying only the
            // original message.
            throw new Exception(erro.Message);
        }
    }
}
