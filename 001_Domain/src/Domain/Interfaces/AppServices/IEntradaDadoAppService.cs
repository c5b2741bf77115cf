/*
 * Manages EntradaDado records and their rows in two parallel families, DadoGerencial and
 * DadoFinanceiro, each with Digitar, Importar, Alterar and lookup methods. Rows are addressed by
 * empresaId, entradaDadoId and an item number, and a layout string is passed where a call spans
 * both families. Criar returns the created EntradaDado, while the other writes return Task<bool>.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices;

public interface IEntradaDadoAppService
{
    Task<EntradaDado> Criar(EntradaDado entradaDado, UserAuthDTO userAuth);
    Task<bool> Excluir(int empresaId, int id, UserAuthDTO userAuth);
    Task<bool> Digitar(DadoGerencial dadoGerencial, UserAuthDTO userAuth);
    /// <summary>
    /// excluirDadoImportado, excluirDadoPlanilha and excluirDadoDigitado are three independent bool
    /// flags sent with the rows to import; the financial Importar below takes the same flags.
    /// </summary>
    Task<bool> Importar(int empresaId, int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoGerencial> dadosGerenciais, UserAuthDTO userAuth);
    Task<bool> Alterar(DadoGerencial dadoGerencial, UserAuthDTO userAuth);
    Task<bool> Digitar(DadoFinanceiro dadoFinanceiro, UserAuthDTO userAuth);
    Task<bool> Importar(int empresaId, int entradaDadoId, bool excluirDadoImportado, bool excluirDadoPlanilha, bool excluirDadoDigitado, ICollection<DadoFinanceiro> dadosFinanceiros, UserAuthDTO userAuth);
    Task<bool> Alterar(DadoFinanceiro dadoFinanceiro, UserAuthDTO userAuth);
    /// <summary>
    /// Unlike the two-id Excluir above, this overload also takes an item number and a layout
    /// string.
    /// </summary>
    Task<bool> Excluir(int empresaId, int entradaDadoId, int item, string layout, UserAuthDTO userAuth);
    /// <summary>
    /// Both corrigir methods take lists of OcorrenciaCorrigirOutputDTO, the same type that
    /// BuscarOcorrenciaCorrigirPor returns; only CorrigirIgnorados also takes a layout.
    /// </summary>
    Task<bool> CorrigirVinculados(int empresaId, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirOutputDto, UserAuthDTO userAuth);
    Task<bool> CorrigirIgnorados(int empresaId, string layout, List<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto, UserAuthDTO userAuth);
    Task<string> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoId, string layout);
    /// <summary>
    /// Returns a single EntradaDado located by lojaId, a DateTime periodo and layout.
    /// </summary>
    Task<EntradaDado> BuscarPor(int empresaId, int lojaId, DateTime periodo, string layout);
    Task<DadoGerencial> BuscarDadoGerencialPor(int empresaId, int id, int item);
    Task<DadoFinanceiro> BuscarDadoFinanceiroPor(int empresaId, int id, int item);
    Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, EntradaDadoFilter filter);
    /// <summary>
    /// This overload takes a List&lt;int&gt; of store ids plus layout and status instead of an
    /// EntradaDadoFilter.
    /// </summary>
    Task<ICollection<EntradaDadoOutputDTO>> BuscarPor(int empresaId, List<int> lojasId, string layout, string status);
    Task<ICollection<DadoGerencialOutputDTO>> BuscarDadoGerencialPor(int empresaId, int entradaDadoId);
    /// <summary>
    /// Item lookups go from a statement id and planoContaId back to the source rows.
    /// </summary>
    Task<ICollection<DadoGerencialOutputDTO>> BuscarDadoGerencialItemPor(int empresaId, int demonstrativoGerencialId, int planoContaId);
    Task<ICollection<DadoFinanceiroOutputDTO>> BuscarDadoFinanceiroPor(int empresaId, int entradaDadoId);
    Task<ICollection<DadoFinanceiroOutputDTO>> BuscarDadoFinanceiroItemPor(int empresaId, int demonstrativoFinanceiroId, int planoContaId);
    Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarOcorrenciaCorrigirPor(int empresaId, string layout);
}
