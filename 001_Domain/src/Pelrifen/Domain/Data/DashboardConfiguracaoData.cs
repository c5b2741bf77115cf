/*
 * Builds a fixed list of dashboard configuration entries in code, with no data source behind it.
 * Each entry ties a sequential Id to a description and to one or more group codes kept as text.
 */
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Data;

/// <summary>
/// Dados mockados para Configurações do Dashboard
/// </summary>
public class DashboardConfiguracaoData
{
    /// <summary>
    /// Returns fourteen entries with Id 1 through 14 in order, all with EmpresaId and LojaId set to
    /// 0. A new list is built on every call, so a caller can change it without affecting later
    /// calls.
    /// </summary>
    public List<DashboardConfiguracao> GerarLista()
    {
        // GrupoId may hold several codes separated by a semicolon, as in "10;11" for Ids 6 and 13.
        // For Id 8 both GrupoId and Descricao are null, so readers must split the text and allow
        // for null.
        return new List<DashboardConfiguracao>
        {
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 1, GrupoId = "1", Descricao = "Receita Líquida de Vendas" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 2, GrupoId = "4", Descricao = "C.M.V." },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 3, GrupoId = "7", Descricao = "Bonificações" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 4, GrupoId = "8", Descricao = "Perdas" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 5, GrupoId = "9", Descricao = "Resultado Op. Bruto" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 6, GrupoId = "10;11", Descricao = "Despesas" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 7, GrupoId = "14", Descricao = "Resultado Gerencial" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 8, GrupoId = null, Descricao = null },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 9, GrupoId = "18", Descricao = "Endividamento" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 10, GrupoId = "19", Descricao = "Investimento" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 11, GrupoId = "3", Descricao = "Total Recebíveis" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 12, GrupoId = "5", Descricao = "Total Fornecedores" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 13, GrupoId = "10;11", Descricao = "Total Despesas" },
            new DashboardConfiguracao { EmpresaId = 0, LojaId = 0, Id = 14, GrupoId = "17", Descricao = "Resultado Financeiro" }
        };
    }
}
