/*
 * Turns short domain codes, enum values and free text into small HTML snippets for Blazor grids
 * and lists. Each snippet is wrapped in a MarkupString, so the page renders it as markup rather
 * than as escaped text. Most methods map their input through a switch to a CSS modifier and a
 * Portuguese label, then put both in a span with the classes icon-grid and icon-grid-<modifier>;
 * the enum-based metric methods use an i-metrica-<modifier> class instead. Unmatched input falls
 * to the modifier "none" and, where a label is shown, to "Nenhum". Caller text is HTML-encoded
 * before it is inserted, and a private lookup of sync-event classes feeds the icon cells of the
 * progress table.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Enums;
using Microsoft.AspNetCore.Components;
using System.Net;
namespace Pelrifen.UI.Web.Utils
{
    /// <summary>
    /// Has only static members and no fields, so components call it directly without creating an
    /// instance, and calls can come in any order.
    /// </summary>
    public class MarkupHtml
    {
        /// <summary>
        /// Maps a one-letter environment code to a styled label; for example "C" gives the modifier
        /// ambiente-controller with the label Pelrifen, and "A" gives ambiente-analytics with
        /// Analytics360.
        /// </summary>
        public static MarkupString AmbienteIcon(string ambiente)
        {
            // Every branch, including default, assigns both locals, which the compiler requires
            // before they are read in the interpolated return.
            string colorClasse;
            string text;

            // A switch on strings matches ordinally and is case-sensitive, so "c" misses every
            // case and goes to default; a null argument also reaches default rather than throwing.
            switch (ambiente)
            {
                case "A":
                    colorClasse = "ambiente-analytics";
                    text = "Analytics360";
                    break;
                case "C":
                    colorClasse = "ambiente-controller";
                    text = "Pelrifen";
                    break;
                case "P":
                    colorClasse = "ambiente-platform";
                    text = "Premium360";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            // The space after the opening tag separates the icon background from the label. The
            // label always comes from the literals above, so no encoding step is applied here.
            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Maps an account status letter (A, B, C or I) to a status-* modifier and its label; any
        /// other value, null included, renders as none with "Nenhum".
        /// </summary>
        public static MarkupString StatusIcon(string status)
        {
            string colorClasse;
            string text;

            switch (status)
            {
                case "A":
                    colorClasse = "status-ativo";
                    text = "Ativo";
                    break;
                case "B":
                    colorClasse = "status-bloqueado";
                    text = "Bloqueado";
                    break;
                case "C":
                    colorClasse = "status-cancelado";
                    text = "Cancelado";
                    break;
                case "I":
                    colorClasse = "status-inativo";
                    text = "Inativo";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Unlike the letter-based methods, this one matches the whole words "On" and "Off"
        /// exactly, so "on" or "ON" falls through to none.
        /// </summary>
        public static MarkupString StatusOnOff(string status)
        {
            string colorClasse;
            string text;

            switch (status)
            {
                case "On":
                    colorClasse = "status-on";
                    text = "Online";
                    break;
                case "Off":
                    colorClasse = "status-off";
                    text = "Off";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Chooses the modifier by searching the free-text description for keywords and shows the
        /// description itself as the label. The input must not be null, because Contains is called
        /// on it directly.
        /// </summary>
        public static MarkupString TipoRecebivelIcon(string descricao)
        {
            string colorClasse;

            // The checks run in this order and the first hit wins: "CHEQUE CARTAO" gets
            // tipo-receb-cartao because the card test comes first. Each keyword is tried only in
            // the spellings listed, compared case-sensitively, so a lower-case "cartao" matches
            // nothing and ends as none.
            if (descricao.Contains("Cartao") || descricao.Contains("CARTAO"))
            {
                colorClasse = "tipo-receb-cartao";
            }
            else if (descricao.Contains("Cheque") || descricao.Contains("CHEQUE"))
            {
                colorClasse = "tipo-receb-cheque";
            }
            else if (descricao.Contains("Convenio") || descricao.Contains("CONVENIO"))
            {
                colorClasse = "tipo-receb-convenio";
            }
            else if (descricao.Contains("Dinheiro"))
            {
                colorClasse = "tipo-receb-dinheiro";
            }
            else if (descricao.Contains("Rotativo") || descricao.Contains("ROTATIVO"))
            {
                colorClasse = "tipo-receb-rotativo";
            }
            else if (descricao.Contains("TEF"))
            {
                colorClasse = "tipo-receb-tef";
            }
            else if (descricao.Contains("Troca") || descricao.Contains("TROCA"))
            {
                colorClasse = "tipo-receb-troca";
            }
            else
            {
                colorClasse = "none";
            }

            // The description is HTML-encoded because it comes from the caller. Without encoding,
            // angle brackets or quotes in the text would become part of the markup carried by the
            // MarkupString.
            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {WebUtility.HtmlEncode(descricao)}</span>");
        }
        /// <summary>
        /// Maps a budget status letter to its modifier and label; for example "R" gives
        /// status-recalcular with "Recalcular", and "E" gives status-editado with "Editado".
        /// </summary>
        public static MarkupString StatusOrcamentoIcon(string status)
        {
            string colorClasse;
            string text;

            switch (status)
            {
                case "A":
                    colorClasse = "status-criado";
                    text = "Criado";
                    break;
                case "C":
                    colorClasse = "status-calculado";
                    text = "Calculado";
                    break;
                case "E":
                    colorClasse = "status-editado";
                    text = "Editado";
                    break;
                case "R":
                    colorClasse = "status-recalcular";
                    text = "Recalcular";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Two-state data-entry status: "A" gives the aberto style, "F" gives fechado, and anything
        /// else gives none.
        /// </summary>
        public static MarkupString StatusEntradaDadoIcon(string status)
        {
            string colorClasse;
            string text;

            switch (status)
            {
                case "A":
                    colorClasse = "status-aberto";
                    text = "Aberto";
                    break;
                case "F":
                    colorClasse = "status-fechado";
                    text = "Fechado";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Maps a layout letter to the gerencial, financeiro or ambos modifier. The management
        /// layout uses the letter "E", while "A" stands for both.
        /// </summary>
        public static MarkupString LayoutIcon(string layout)
        {
            string colorClasse;
            string text;

            switch (layout)
            {
                case "E":
                    colorClasse = "layout-gerencial";
                    text = "Gerencial";
                    break;
                case "F":
                    colorClasse = "layout-financeiro";
                    text = "Financeiro";
                    break;
                case "A":
                    colorClasse = "layout-ambos";
                    text = "Ambos";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Renders an empty span whose class alone carries the result, with no label text. It
        /// accepts the strings "True" and "False", which are what bool.ToString produces, as well
        /// as the icon names i-dashboard-positivo and i-dashboard-negativo. Callers can therefore
        /// pass either a boolean as text or an icon name.
        /// </summary>
        public static MarkupString DashboardAnaliseIcon(string resultado)
        {
            string colorClasse;

            switch (resultado)
            {
                case "True":
                case "i-dashboard-positivo":
                    colorClasse = "dashboard-positivo";
                    break;
                case "False":
                case "i-dashboard-negativo":
                    colorClasse = "dashboard-negativo";
                    break;
                default:
                    colorClasse = "none";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'></span>");
        }
        /// <summary>
        /// The text flag controls only the label. When it is false, each branch sets empty content
        /// while the class is kept, so "L" with false gives the tipo-loja icon with only the single
        /// space inside the span.
        /// </summary>
        public static MarkupString TipoLojaIcon(string tipo, bool text)
        {
            string colorClasse;
            string conteudo;

            switch (tipo)
            {
                case "X":
                    colorClasse = "tipo-cd";
                    conteudo = text ? "C.D." : "";
                    break;
                case "L":
                    colorClasse = "tipo-loja";
                    conteudo = text ? "Loja" : "";
                    break;
                case "C":
                    colorClasse = "tipo-case";
                    conteudo = text ? "Case" : "";
                    break;
                case "D":
                    colorClasse = "tipo-demonstracao";
                    conteudo = text ? "Demonstração" : "";
                    break;
                case "E":
                    colorClasse = "tipo-degustacao";
                    conteudo = text ? "Degustação" : "";
                    break;
                case "K":
                    colorClasse = "tipo-adm";
                    conteudo = text ? "Adm" : "";
                    break;
                default:
                    colorClasse = "none";
                    conteudo = text ? "Nenhum" : "";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {conteudo}</span>");
        }
        /// <summary>
        /// Account kind: "A" is analytical and "S" is synthetic. The "A" case uses the same
        /// tipo-analitico modifier and label as TipoGrupoIcon, so both render it identically.
        /// </summary>
        public static MarkupString TipoContaIcon(string tipo)
        {
            string colorClasse;
            string text;

            switch (tipo)
            {
                case "A":
                    colorClasse = "tipo-analitico";
                    text = "Analítico";
                    break;
                case "S":
                    colorClasse = "tipo-sintetico";
                    text = "Sintético";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Group kind letters A, O and T map to the analitico, oculto and totalizador modifiers.
        /// </summary>
        public static MarkupString TipoGrupoIcon(string tipo)
        {
            string colorClasse;
            string text;

            switch (tipo)
            {
                case "A":
                    colorClasse = "tipo-analitico";
                    text = "Analítico";
                    break;
                case "O":
                    colorClasse = "tipo-oculto";
                    text = "Oculto";
                    break;
                case "T":
                    colorClasse = "tipo-totalizador";
                    text = "Totalizador";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Scope of the management statement. Its modifiers carry a tipo-dg- prefix, while the
        /// financial method below uses tipo-df- with the same letters and labels, so identical
        /// codes can be styled differently in each context.
        /// </summary>
        public static MarkupString TipoDemonstrativoGerencialIcon(string tipo)
        {
            string colorClasse;
            string text;

            switch (tipo)
            {
                case "I":
                    colorClasse = "tipo-dg-individual";
                    text = "Individual";
                    break;
                case "C":
                    colorClasse = "tipo-dg-consolidado";
                    text = "Consolidado";
                    break;
                case "A":
                    colorClasse = "tipo-dg-ambos";
                    text = "Ambos";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        public static MarkupString TipoDemonstrativoFinanceiroIcon(string tipo)
        {
            string colorClasse;
            string text;

            switch (tipo)
            {
                case "I":
                    colorClasse = "tipo-df-individual";
                    text = "Individual";
                    break;
                case "C":
                    colorClasse = "tipo-df-consolidado";
                    text = "Consolidado";
                    break;
                case "A":
                    colorClasse = "tipo-df-ambos";
                    text = "Ambos";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Cash-flow direction: "E" gives Entrada and "S" gives Saída.
        /// </summary>
        public static MarkupString FluxoIcon(string fluxo)
        {
            string colorClasse;
            string text;

            switch (fluxo)
            {
                case "E":
                    colorClasse = "fluxo-entrada";
                    text = "Entrada";
                    break;
                case "S":
                    colorClasse = "fluxo-saida";
                    text = "Saída";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }
        public static MarkupString EntradaIcon(string entrada)
        {
            string colorClasse;

            switch (entrada)
            {
                case "D":
                    colorClasse = "entrada-digitacao";
                    break;
                case "I":
                    colorClasse = "entrada-importacao";
                    break;
                case "P":
                    colorClasse = "entrada-planilha";
                    break;
                default:
                    colorClasse = "none";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'></span>");
        }
        /// <summary>
        /// Takes an enum rather than a string, and values other than Alerta and Analise go to
        /// default. The output uses the single class i-metrica-&lt;modifier&gt; without the
        /// icon-grid base class; for example, Alerta gives class 'i-metrica-alerta py-1 px-1'.
        /// </summary>
        public static MarkupString TipoAnaliseIcon(ETipoAnalise tipoAnalise)
        {
            string colorClasse;
            string text;

            switch (tipoAnalise)
            {
                case ETipoAnalise.Alerta:
                    colorClasse = "alerta";
                    text = "Alerta";
                    break;
                case ETipoAnalise.Analise:
                    colorClasse = "analise";
                    text = "Análise";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='i-metrica-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Uses the same i-metrica- markup as TipoAnaliseIcon for the three routine kinds; any
        /// other ETipoRotina value renders as none.
        /// </summary>
        public static MarkupString TipoRotinaIcon(ETipoRotina tipoRotina)
        {
            string colorClasse;
            string text;

            switch (tipoRotina)
            {
                case ETipoRotina.Orcamento:
                    colorClasse = "rotina-orcamento";
                    text = "Orçamento";
                    break;
                case ETipoRotina.Metrica:
                    colorClasse = "rotina-metrica";
                    text = "Métricas";
                    break;
                case ETipoRotina.VRMaster:
                    colorClasse = "rotina-vrmaster";
                    text = "VRMaster";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='i-metrica-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Each listed ETipoInformacao member gets its own label, and members not listed render as
        /// none with "Nenhum".
        /// </summary>
        public static MarkupString TipoInformacaoIcon(ETipoInformacao tipoInformacao)
        {
            string colorClasse;
            string text;

            switch (tipoInformacao)
            {
                case ETipoInformacao.Venda:
                    colorClasse = "info-venda";
                    text = "Venda";
                    break;
                case ETipoInformacao.Contribuição:
                    colorClasse = "info-contribuicao";
                    text = "Contribuição";
                    break;
                case ETipoInformacao.Compra:
                    colorClasse = "info-compra";
                    text = "Compra";
                    break;
                case ETipoInformacao.LimiteCompra:
                    colorClasse = "info-limitecompra";
                    text = "Limite de Compra";
                    break;
                case ETipoInformacao.Despesa:
                    colorClasse = "info-despesa";
                    text = "Despesa";
                    break;
                case ETipoInformacao.DespesasRecebiveis:
                    colorClasse = "info-despesasrecebiveis";
                    text = "Despesas x Recebíveis";
                    break;
                case ETipoInformacao.FornecedoresRecebiveis:
                    colorClasse = "info-fornecedoresrecebiceis";
                    text = "Fornecedores x Recebíveis";
                    break;
                case ETipoInformacao.PrazoMedio:
                    colorClasse = "info-prazomedio";
                    text = "Prazo Médio";
                    break;
                case ETipoInformacao.CMV:
                    colorClasse = "info-cmv";
                    text = "CMV";
                    break;
                // MargemContribuicao uses the same info-contribuicao modifier as Contribuição, so
                // both share one style while their labels differ.
                case ETipoInformacao.MargemContribuicao:
                    colorClasse = "info-contribuicao";
                    text = "Margem de Contribuição";
                    break;
                // NCG likewise uses the info-despesa modifier from the Despesa case.
                case ETipoInformacao.NCG:
                    colorClasse = "info-despesa";
                    text = "NCG";
                    break;
                case ETipoInformacao.Perda:
                    colorClasse = "info-perda";
                    text = "Perda";
                    break;
                case ETipoInformacao.Quebra:
                    colorClasse = "info-quebra";
                    text = "Quebra";
                    break;
                case ETipoInformacao.Consumo:
                    colorClasse = "info-consumo";
                    text = "Consumo";
                    break;
                case ETipoInformacao.Estoque:
                    colorClasse = "info-estoque";
                    text = "Estoque";
                    break;
                case ETipoInformacao.VariacaoEstoque:
                    colorClasse = "info-variacaoestoque";
                    text = "Variação do Estoque";
                    break;
                case ETipoInformacao.TendenciaVenda:
                    colorClasse = "info-tendenciavenda";
                    text = "Tendência de Venda";
                    break;
                case ETipoInformacao.TicketMedio:
                    colorClasse = "info-ticketmedio";
                    text = "Ticket Médio";
                    break;
                case ETipoInformacao.QuantidadeCupom:
                    colorClasse = "info-quantidadecupom";
                    text = "Quantidade Cupom";
                    break;
                case ETipoInformacao.MargemReserva:
                    colorClasse = "info-margemreserva";
                    text = "% Mergem de Reserva";
                    break;
                case ETipoInformacao.MetroQuadrado:
                    colorClasse = "info-metroquadrado";
                    text = "Metro²";
                    break;
                case ETipoInformacao.ResultadoPrevisto:
                    colorClasse = "info-resultado";
                    text = "Resultado Previsto";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='i-metrica-{colorClasse} py-1 px-1'> {text}</span>");
        }
        /// <summary>
        /// Accepts a nullable device type. The outer branch handles null, and the inner default
        /// handles any enum value outside the listed cases; both end as none. The icon carries no
        /// text.
        /// </summary>
        public static MarkupString DispositivoIcon(EDeviceType? device)
        {
            string colorClasse;
            if (device != null)
            {
                // This switch runs only when a value is present; the null case was already sent to
                // the else branch.
                switch (device)
                {
                    case EDeviceType.Android:
                        colorClasse = "device-android";
                        break;
                    case EDeviceType.Ios:
                        colorClasse = "device-ios";
                        break;
                    case EDeviceType.Linux:
                        colorClasse = "device-linux";
                        break;
                    case EDeviceType.Macos:
                        colorClasse = "device-macos";
                        break;
                    case EDeviceType.Portal:
                        colorClasse = "device-portal";
                        break;
                    case EDeviceType.Sincronizador:
                        colorClasse = "device-sync";
                        break;
                    case EDeviceType.Windows:
                        colorClasse = "device-windows";
                        break;
                    case EDeviceType.VrMaster:
                        colorClasse = "device-vrmaster";
                        break;
                    default:
                        colorClasse = "none";
                        break;
                }
            }
            else
            {
                colorClasse = "none";
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'></span>");
        }
        /// <summary>
        /// Maps a user profile to a modifier and label. The Fiscal member is shown with the
        /// perfil-financeiro modifier and the label "Financeiro".
        /// </summary>
        public static MarkupString PerfilIcon(EUsuarioPerfil perfil)
        {
            string colorClasse;
            string text;

            switch (perfil)
            {
                case EUsuarioPerfil.Diretor:
                    colorClasse = "perfil-diretor";
                    text = "Diretor";
                    break;
                case EUsuarioPerfil.Gerente:
                    colorClasse = "perfil-gerente";
                    text = "Gerente";
                    break;
                case EUsuarioPerfil.Supervisor:
                    colorClasse = "perfil-supervisor";
                    text = "Supervisor";
                    break;
                case EUsuarioPerfil.Fiscal:
                    colorClasse = "perfil-financeiro";
                    text = "Financeiro";
                    break;
                case EUsuarioPerfil.Comprador:
                    colorClasse = "perfil-comprador";
                    text = "Comprador";
                    break;
                case EUsuarioPerfil.Outros:
                    colorClasse = "perfil-outros";
                    text = "Outros";
                    break;
                default:
                    colorClasse = "none";
                    text = "Nenhum";
                    break;
            }

            return new MarkupString($"<span class='icon-grid icon-grid-{colorClasse} py-1 px-1'> {text}</span>");
        }

        /// <summary>
        /// Returns only a class suffix, not markup, so TaskProgress can build several icons from
        /// it. It matches whole words case-sensitively, plus the single letter "P"; unknown or null
        /// values return "none".
        /// </summary>
        private static string TaskProgressIcon(string value)
        {
            string origemClasse;
            switch (value)
            {
                case "Api":
                    origemClasse = "sync-api";
                    break;
                case "Aviso":
                    origemClasse = "sync-aviso";
                    break;
                case "Erro":
                    origemClasse = "sync-erro";
                    break;
                case "Ok":
                    origemClasse = "sync-ok";
                    break;
                case "P":
                    origemClasse = "sync-p";
                    break;
                case "Start":
                    origemClasse = "sync-start";
                    break;
                case "Stop":
                    origemClasse = "sync-stop";
                    break;
                case "Sql":
                    origemClasse = "sync-sql";
                    break;
                case "Task":
                    origemClasse = "sync-task";
                    break;
                case "Info":
                    origemClasse = "sync-info";
                    break;
                default:
                    origemClasse = "none";
                    break;
            }

            return origemClasse;

        }
        /// <summary>
        /// Builds a one-row, four-cell table for a progress message: icons for Origem and Acao,
        /// then the encoded Mensagem, then an icon for Ocorrencia. The three icon fields pass
        /// through TaskProgressIcon, so only class names from its switch reach the markup, while
        /// the free-text Mensagem is HTML-encoded. The DTO must not be null, because its properties
        /// are read directly.
        /// </summary>
        public static MarkupString TaskProgress(HubProgressDTO hubServiceTaskProgressDTO)
        {
            return new MarkupString($"<table><tr><td><i class='icon-grid icon-grid-{TaskProgressIcon(hubServiceTaskProgressDTO.Origem)}'><i/></td><td><i class='icon-grid icon-grid-{TaskProgressIcon(hubServiceTaskProgressDTO.Acao)}'><i/></td><td> <span>{WebUtility.HtmlEncode(hubServiceTaskProgressDTO.Mensagem)}</span></td><td><i class='icon-grid icon-grid-{TaskProgressIcon(hubServiceTaskProgressDTO.Ocorrencia)}'><i/></td></tr></table>");
        }
    }
}
