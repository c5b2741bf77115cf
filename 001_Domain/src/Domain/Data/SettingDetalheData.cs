/*
 * Holds the help text for each configurable setting. Its Id numbers are the same ones that
 * SettingData.GerarLista assigns to its default Setting rows, so a setting and its explanation can
 * be paired by Id. Both lists run from 0 to 26 and both skip 6, so a search for Id 6 in either
 * finds nothing. The texts spell out the values each setting accepts: S or N flags, single-letter
 * modes, level numbers and comma-separated id lists.
 */
#nullable disable
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    public class SettingDetalheData
    {
        /// <summary>
        /// Matches Setting.Id, not a position in the list. Because 6 is missing, the entry for Id 7
        /// sits at index 6, so lookups by index and by Id differ from there on.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Readable explanation of the setting, including the values its Valor may hold.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Builds a new list on every call. For example, Id 8 pairs with DreSituacaoNFe, whose
        /// default Valor 1 selects authorised invoices, while 0 selects untransmitted ones and 0,1
        /// selects both. Ids 15 to 17 take comma-separated reason ids, where the default 0 means
        /// nothing is ignored. Id 25 takes a comma-separated list of receivable type ids.
        /// </summary>
        public static List<SettingDetalheData> Descricao() => new List<SettingDetalheData> {
            new SettingDetalheData{ Id = 0, Text = "Id da loja matriz" },
            new SettingDetalheData{ Id = 1, Text = "Calcula a média de perda utilizada na fórmula do limite de compra. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 2, Text = "Calcula a média de quebra utilizada na fórmula do limite de compra. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 3, Text = "Calcula a média de consumo utilizada na fórmula do limite de compra. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 4, Text = "Importa dados para apuração gerencial dos pagamentos de fornecedores por: E=Emissão ou V=Vencimento." },
            new SettingDetalheData{ Id = 5, Text = "Configura nível do mercadológico para monitoramento comercial: Nível 1, 2 ou 3." },
            new SettingDetalheData{ Id = 7, Text = "Importa dados de saídas de compras para abatimento na entrada do monitoramento comercial. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 8, Text = "Situação da nota fiscal para apuração gerencial: 0=Não Transmitida, 1=Autorizada ou 0,1=Ambos." },
            new SettingDetalheData{ Id = 9, Text = "ID do tipo dinheiro, para apuração financeira e monitoramento financeiro." },
            new SettingDetalheData{ Id = 10, Text = "Configura tipo da data para apuração financeira. V=Vencimento ou P=Pagamento." },
            new SettingDetalheData{ Id = 11, Text = "Efetua o cálculo do limite de compra, considerando o saldo do mês anterior. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 12, Text = "Importa os valores de C.M.V. para apuração gerencial. C=Com Imposto ou S=Sem Imposto" },
            new SettingDetalheData{ Id = 13, Text = "Detalhar a importação de outras receitas por tipo receita. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 14, Text = "ID do tipo carteira digital, para apuração financeira e monitoramento financeiro." },
            new SettingDetalheData{ Id = 15, Text = "Ignora as perdas por motivo. (separar os ids motivo por vírgula) (0=Não Ignorar)" },
            new SettingDetalheData{ Id = 16, Text = "Ignora as quebras por motivo. (separar os ids motivo por vírgula) (0=Não Ignorar)" },
            new SettingDetalheData{ Id = 17, Text = "Ignora por tipo de consumo. (separar os ids por vírgula) (0=Não Ignorar)" },
            new SettingDetalheData{ Id = 18, Text = "Detalhar a importação de perdas por motivo. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 19, Text = "Detalhar a importação de quebras por motivo. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 20, Text = "Detalhar a importação de consumos por motivo. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 21, Text = "Exibir Margem Líquida. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 22, Text = "Exibir Margem Líquida c/ Sell-Out. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 23, Text = "Exibir Margem Bruta. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 24, Text = "Exibir Margem Bruta c/ Sell-Out. S=Sim ou N=Não" },
            new SettingDetalheData{ Id = 25, Text = "Informe IDs de tipo recebível que será separado no fluxo financeiro dos cartão crédito e débito." },
            new SettingDetalheData{ Id = 26, Text = "Considerar transferência de compra entre mercadológicos, via TI=transferência Interna ou TF=Transformados." }
        };
    }
}
