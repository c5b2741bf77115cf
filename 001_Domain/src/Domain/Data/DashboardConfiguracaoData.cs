/*
 * Produces the default dashboard configuration as fourteen entries, Ids 1 to 14, each tied to one
 * or more group ids through a string and carrying a Portuguese label.
 */
using System.Collections.Generic;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Data;

public class DashboardConfiguracaoData
{
    /// <summary>
    /// Holds no state: each call returns a new list, and every entry has EmpresaId and LojaId set
    /// to 0.
    /// </summary>
    public List<DashboardConfiguracao> GerarLista()
    {
        // GrupoId can name two groups joined by a semicolon, as "10;11" for Ids 6 and 13, which
        // share the same groups under different labels; Id 8 sets neither GrupoId nor Descricao,
        // so both keep the entity's defaults.
        return new List<DashboardConfiguracao>
               {
                   new() { EmpresaId = 0, LojaId = 0, Id = 1, GrupoId = "1", Descricao = "Receita Líquida de Vendas" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 2, GrupoId = "4", Descricao = "C.M.V." },
                   new() { EmpresaId = 0, LojaId = 0, Id = 3, GrupoId = "7", Descricao = "Bonificações" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 4, GrupoId = "8", Descricao = "Perdas" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 5, GrupoId = "9", Descricao = "Resultado Op. Bruto" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 6, GrupoId = "10;11", Descricao = "Despesas" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 7, GrupoId = "14", Descricao = "Resultado Gerencial" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 8 },
                   new() { EmpresaId = 0, LojaId = 0, Id = 9, GrupoId = "18", Descricao = "Endividamento" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 10, GrupoId = "19", Descricao = "Investimento" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 11, GrupoId = "3", Descricao = "Total Recebíveis" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 12, GrupoId = "5", Descricao = "Total Fornecedores" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 13, GrupoId = "10;11", Descricao = "Total Despesas" },
                   new() { EmpresaId = 0, LojaId = 0, Id = 14, GrupoId = "17", Descricao = "Resultado Financeiro" }
               };
    }
}
