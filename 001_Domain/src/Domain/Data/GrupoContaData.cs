/*
 * Builds a fixed list of account groups split across a layout E, a layout F and groups shared by
 * both (A), with totalling groups defined in terms of other groups by Id. Every entry has
 * EmpresaId and LojaId set to 0 and Status A. GerarLista is an instance method and creates new
 * objects on each call.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Data;

public class GrupoContaData
{
    /// <summary>
    /// List position is not the display sequence; the order fields carry it, e.g. Id 19 comes last
    /// yet has OrdemFinanceiro 6, which places it before Ids 16 and 17 (7 and 8) in layout F.
    /// </summary>
    public List<GrupoConta> GerarLista()
    {
        // Only entries with Tipo T have a Calcular value, a semicolon-separated list of Ids of
        // other entries in this list; Id 9 names 6;7;8, and Id 6 is itself built from 1;4, so
        // totals can build on totals. References may point forward, as Id 16 names 19, and may
        // cross layouts, as Id 16 names the shared groups 10, 11 and 19.
        return [
            new GrupoConta
            {
                // Layout decides which order field is set: E entries have only Ordem, F entries
                // only OrdemFinanceiro, and A entries both, e.g. Id 10 has Ordem 9 and
                // OrdemFinanceiro 4.
                EmpresaId = 0, LojaId = 0, Id = 1, Ordem = 0, OrdemFinanceiro = null, Status = "A",
                Descricao = "RECEITA LÍQUIDA DE VENDAS", Layout = "E", Tipo = "A", Calcular = null
            },

            // Financeiros
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 2, Ordem = null, OrdemFinanceiro = 1, Status = "A",
                Descricao = "CLIENTES", Layout = "F", Tipo = "O", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 3, Ordem = null, OrdemFinanceiro = 2, Status = "A",
                Descricao = "TOTAL RECEBÍVEIS", Layout = "F", Tipo = "T", Calcular = "2"
            },

            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 4, Ordem = 3, OrdemFinanceiro = null, Status = "A",
                Descricao = "CUSTO DA MERCADORIA VENDIDA", Layout = "E", Tipo = "O", Calcular = null
            },

            // Financeiros
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 5, Ordem = null, OrdemFinanceiro = 3, Status = "A",
                Descricao = "FORNECEDOR", Layout = "F", Tipo = "O", Calcular = null
            },

            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 6, Ordem = 5, OrdemFinanceiro = null, Status = "A",
                Descricao = "VALOR DE CONTRIBUIÇÃO", Layout = "E", Tipo = "T", Calcular = "1;4"
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 7, Ordem = 6, OrdemFinanceiro = null, Status = "A",
                Descricao = "BONIFICAÇÕES E OUTRAS RECEITAS", Layout = "E", Tipo = "O", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 8, Ordem = 7, OrdemFinanceiro = null, Status = "A",
                Descricao = "PERDA E QUEBRA", Layout = "E", Tipo = "O", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 9, Ordem = 8, OrdemFinanceiro = null, Status = "A",
                Descricao = "RESULTADO OPERACIONAL BRUTO", Layout = "E", Tipo = "T", Calcular = "6;7;8"
            },

            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 10, Ordem = 9, OrdemFinanceiro = 4, Status = "A",
                Descricao = "TOTAL DESPESAS OPERACIONAIS", Layout = "A", Tipo = "A", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 11, Ordem = 10, OrdemFinanceiro = 5, Status = "A",
                Descricao = "TOTAL DESPESAS ADMINISTRATIVAS", Layout = "A", Tipo = "A", Calcular = null
            },

            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 12, Ordem = 11, OrdemFinanceiro = null, Status = "A",
                Descricao = "(=) RESULTADO ANTES DO IRPJ/CSLL", Layout = "E", Tipo = "T", Calcular = "9;10;11"
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 13, Ordem = 12, OrdemFinanceiro = null, Status = "A",
                Descricao = "TOTAL IMPOSTO S/ LUCRO", Layout = "E", Tipo = "O", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 14, Ordem = 13, OrdemFinanceiro = null, Status = "A",
                Descricao = "(=) RESULTADO APÓS IRPJ/CSLL ", Layout = "E", Tipo = "T", Calcular = "12;13"
            },

            // Financeiros
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 16, Ordem = null, OrdemFinanceiro = 7, Status = "A",
                Descricao = "TOTAL PAGÁVEIS", Layout = "F", Tipo = "T", Calcular = "5;10;11;19"
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 17, Ordem = null, OrdemFinanceiro = 8, Status = "A",
                Descricao = "LUCRO/PREJUÍZO FINANCEIRO", Layout = "F", Tipo = "T", Calcular = "3;16"
            },

            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 18, Ordem = 17, OrdemFinanceiro = null, Status = "A",
                Descricao = "ENDIVIDAMENTO", Layout = "E", Tipo = "O", Calcular = null
            },
            new GrupoConta
            {
                EmpresaId = 0, LojaId = 0, Id = 19, Ordem = 18, OrdemFinanceiro = 6, Status = "A",
                Descricao = "INVESTIMENTOS", Layout = "A", Tipo = "O", Calcular = null
            }
        ];
    }
}
