/*
 * Synchronization request: store ids, a period that defaults to the moment of creation, commercial
 * and financial flags that default to false, and a data source label.
 */
using System.ComponentModel.DataAnnotations;

namespace Pelrifen.Domain.Dtos
{
    public class MonitoramentoSincronizarDTO
    {
        public List<int> LojasId { get; set; } = new();

        public DateTime Periodo { get; set; } = DateTime.Now;

        public bool Comercial { get; set; }

        public bool Financeiro { get; set; }

        public string FonteDeDados { get; set; } = "LORDETRA Master";
    }
}
