#nullable disable
using Pelrifen.Domain.Entities;
using System.Collections.Generic;

namespace Pelrifen.Domain.Data
{
    /// <summary>
    /// Default settings that apply to every company and store, since EmpresaId and LojaId are 0.
    /// </summary>
    public class SettingData
    {
        /// <summary>
        /// Ids match SettingDetalheData.Descricao by number; Id 6 is absent in both lists, so keep
        /// them aligned when adding entries.
        /// </summary>
        public List<Setting> GerarLista()
        {
            // Valor is always a string, even for numbers and id lists, so readers must parse it.
            // GrupoId 1 covers limits and margins, 2 the DRE, 3 receivables and transfers.
            return new List<Setting>
            {
                new Setting { EmpresaId = 0, LojaId = 0, Id = 0, GrupoId = 1, Parametro = "MatrizId", Valor = "1" /* 1 = loja matriz */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 1, GrupoId = 1, Parametro = "CalcularPerda", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 2, GrupoId = 1, Parametro = "CalcularQuebra", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 3, GrupoId = 1, Parametro = "CalcularConsumo", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 4, GrupoId = 2, Parametro = "DreTipoDataPagarFornecedor", Valor = "E" /* E=Emissão ou V=Vencimento */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 5, GrupoId = 1, Parametro = "MercadologicoNivel", Valor = "1" /* 1=Mercadológico 1 ou 2=Mercadológico 2 ou 3=Mercadológico 3 */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 7, GrupoId = 1, Parametro = "MonComprasNotaFiscalSaida", Valor = "S" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 8, GrupoId = 2, Parametro = "DreSituacaoNFe", Valor = "1" /* 0=Não Transmitida, 1=Autorizada ou 0,1=Ambos */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 9, GrupoId = 3, Parametro = "TipoRecebivelDinheiro", Valor = "1" /* id tipo recebível 1=Dinheiro */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 10, GrupoId = 3, Parametro = "DrfTipoDataGeral", Valor = "V" /* V=Vencimento ou P=Pagamento */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 11, GrupoId = 1, Parametro = "SaldoAnteriorLimiteCompra", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 12, GrupoId = 2, Parametro = "DreCusto", Valor = "C" /* C=Com Imposto ou S=Sem Imposto */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 13, GrupoId = 2, Parametro = "DreDetalhaORs", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 14, GrupoId = 3, Parametro = "TipoRecebivelCarteiraDigital", Valor = "0" /* id tipo recebível 2=Carteira Digital */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 15, GrupoId = 1, Parametro = "IgnorarIdTipoMotivoPerda", Valor = "0" /* Ids de motivos de Perda */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 16, GrupoId = 1, Parametro = "IgnorarIdTipoMotivoQuebra", Valor = "0" /* Ids de motivos de Quebra */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 17, GrupoId = 1, Parametro = "IgnorarIdTipoConsumo", Valor = "0" /* Ids de motivos de consumo */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 18, GrupoId = 2, Parametro = "DreDetalhaPerda", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 19, GrupoId = 2, Parametro = "DreDetalhaQuebra", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 20, GrupoId = 2, Parametro = "DreDetalhaConsumo", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 21, GrupoId = 1, Parametro = "MargemLiquida", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 22, GrupoId = 1, Parametro = "MLSellOut", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 23, GrupoId = 1, Parametro = "MargemBruta", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 24, GrupoId = 1, Parametro = "MBSellOut", Valor = "N" /* S=Sim ou N=Não */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 25, GrupoId = 3, Parametro = "TipoRecebivelCaixa", Valor = "1" /* id tipo recebível 1=Dinheiro, 2=Carteira Digital e mais várias... separar por vírgula */ },
                new Setting { EmpresaId = 0, LojaId = 0, Id = 26, GrupoId = 3, Parametro = "MonTransferencia", Valor = "TF" /* TI=transferência Interna ou TF=Transformados  */ }
            };
        }
    }
}
