/*
 * Holds one hub request of switches and ranges. It carries SyncRequired, id lists for stores,
 * OrcamentoId and MercadologicoId, a Periodo plus a DataInicial–DataFinal range, the Calcular*,
 * Excluir*, Importar* and Sincronizar* switches, and integer MediaComercial, MediaFinanceiro and
 * Top values. No member has a default, so lists start null, switches false, numbers zero and dates
 * MinValue. Nothing here checks that the fields agree with each other.
 */
namespace Pelrifen.Domain.Filters
{
    public class ParametroHubFilter
    {
        public Version SyncRequired { get; set; }

        public List<int> LojasId { get; set; }

        public List<int> OrcamentoId { get; set; }

        public List<int> MercadologicoId { get; set; }

        public DateTime Periodo { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public bool CalcularPerda { get; set; }

        public bool CalcularQuebra { get; set; }

        public bool CalcularConsumo { get; set; }

        public bool ParticipacaoVendaAnual { get; set; }

        public int MediaComercial { get; set; }

        public int MediaFinanceiro { get; set; }

        public int Top { get; set; }

        public bool ExcluirDadoImportado { get; set; }

        public bool ExcluirDadoPlanilha { get; set; }

        public bool ExcluirDadoDigitado { get; set; }

        public bool ImportarGerencial { get; set; }

        public bool ImportarFinanceiro { get; set; }

        public bool SincronizarComercial { get; set; }

        public bool SincronizarFinanceiro { get; set; }

        public bool LimitePorLoja { get; set; }

        public bool SaldoUltimoMes { get; set; }
    }
}
