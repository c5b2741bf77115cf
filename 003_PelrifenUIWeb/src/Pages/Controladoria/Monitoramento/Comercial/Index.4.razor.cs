/*
 * Builds the text shown in grid group footers and grand-total rows as percentages computed from
 * the rows in Data. Each pair of methods covers one measure. The CustomAggregate variant sums only
 * the rows whose store, category or buyer field equals the group key. The CustomSummary variant
 * sums every row. All of them divide one summed column by another, so a group's figure is a ratio
 * of totals rather than an average of per-row percentages, and all return "0.00" whenever
 * SelectedFilter.ExibirDetalhes is false.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Charts;
using Syncfusion.Blazor.Grids;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace Pelrifen.UI.Web.Pages.Controladoria.Monitoramento.Comercial
{
    public partial class Index
    { 
        /// <summary>
        /// Returns realized contribution over realized net sales for the group whose key is
        /// args.Key, supporting grouping by NumeroLoja, Mercadologico or Comprador.
        /// </summary>
        private String Grid_RealizadoMargemContribuicaoCustomAggregate(AggregateTemplateContext args)
        {
            // With details off the result is "0.00" with no percent sign, unlike the "0.00%"
            // returned for a zero denominator.
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            if (args.Field == "NumeroLoja")
            {
                // Data is scanned twice, once per summed column, with the same key filter, so both
                // sums cover exactly the same rows of the group.
                var totalrealizadoVendaLiquida = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalrealizadoValorContribuicao = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.RealizadoValorContribuicao);

                // A zero or negative sales total stops the division, so groups with no sales or
                // net returns show "0.00%".
                if (totalrealizadoVendaLiquida <= 0) return "0.00%";

                // Example: sales 2000 and contribution 300 give 300 / 2000 * 100 = 15, shown as
                // "15.00%".
                var contribuicao = ((totalrealizadoValorContribuicao / totalrealizadoVendaLiquida) * 100);

                // Math.Round uses banker's rounding by default, and n2 then fixes two decimals
                // with the current culture's separators.
                return $"{Math.Round(contribuicao, 2):n2}%";
            }
            // Same ratio as the store branch, but the filter is by category key.
            if (args.Field == "Mercadologico")
            {
                var totalorcadoVendaLiquida = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalorcadoValorContribuicao = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.RealizadoValorContribuicao);

                if (totalorcadoVendaLiquida <= 0) return "0.00%";

                var contribuicao = ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

                return $"{Math.Round(contribuicao, 2):n2}%";
            }
            // Same ratio again, filtered by buyer key.
            if (args.Field == "Comprador")
            {
                var totalorcadoVendaLiquida = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalorcadoValorContribuicao = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoValorContribuicao);

                if (totalorcadoVendaLiquida <= 0) return "0.00%";

                var contribuicao = ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

                return $"{Math.Round(contribuicao, 2):n2}%";
            }

            // Groupings on any other field fall through to "0.00".
            return "0.00";
        }

        /// <summary>
        /// Grand-total version of the realized margin: both sums run over all of Data, giving one
        /// overall ratio.
        /// </summary>
        private String Grid_RealizadoMargemContribuicaoCustomSummary()
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            var totalorcadoVendaLiquida = this.Data.Sum(x => x.RealizadoVendaLiquida);
            var totalorcadoValorContribuicao = this.Data.Sum(x => x.RealizadoValorContribuicao);
            
            // Same zero-or-negative guard as the group version.
            if (totalorcadoVendaLiquida <= 0) return "0.00%";

            var contribuicao = ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

            return $"{Math.Round(contribuicao, 2):n2}%";
        }

        /// <summary>
        /// Loss as a share of realized purchase value. Only the Comprador grouping is computed;
        /// other fields get "0.00".
        /// </summary>
        private String Grid_RealizadoPercentualPerdaCustomAggregate(AggregateTemplateContext args)
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            if (args.Field == "Comprador")
            {
                var totalorcadoValorCompra = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoValorCompra);
                var totalorcadoPerda = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoPerda);

                // The denominator here is purchases, not sales, so a buyer with no purchases shows
                // "0.00%".
                if (totalorcadoValorCompra <= 0) return "0.00%";

                // Example: purchases 5000 and loss 75 give 75 / 5000 * 100 = 1.5, shown as
                // "1.50%".
                var perda = ((totalorcadoPerda / totalorcadoValorCompra) * 100);

                return $"{Math.Round(perda, 2):n2}%";
            }

            return "0.00";
        }

        /// <summary>
        /// Overall loss ratio across all rows, with the same purchase-value guard.
        /// </summary>
        private String Grid_RealizadoPercentualPerdaCustomSummary()
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            var totalorcadoValorCompra = this.Data.Sum(x => x.RealizadoValorCompra);
            var totalorcadoPerda = this.Data.Sum(x => x.RealizadoPerda);

            if (totalorcadoValorCompra <= 0) return "0.00%";

            var perda = ((totalorcadoPerda / totalorcadoValorCompra) * 100);

            return $"{Math.Round(perda, 2):n2}%";
        }

        /// <summary>
        /// Breakage as a share of realized purchase value, computed the same way as loss and only
        /// for the Comprador grouping.
        /// </summary>
        private String Grid_RealizadoPercentualQuebraCustomAggregate(AggregateTemplateContext args)
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            if (args.Field == "Comprador")
            {
                var totalorcadoValorCompra = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoValorCompra);
                var totalorcadoQuebra = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoQuebra);

                if (totalorcadoValorCompra <= 0) return "0.00%";

                var quebra = ((totalorcadoQuebra / totalorcadoValorCompra) * 100);

                return $"{Math.Round(quebra, 2):n2}%";
            }

            return "0.00";
        }

        /// <summary>
        /// Overall breakage ratio across every row of Data.
        /// </summary>
        private String Grid_RealizadoPercentualQuebraCustomSummary()
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            var totalorcadoValorCompra = this.Data.Sum(x => x.RealizadoValorCompra);
            var totalorcadoQuebra = this.Data.Sum(x => x.RealizadoQuebra);

            if (totalorcadoValorCompra <= 0) return "0.00%";

            var quebra = ((totalorcadoQuebra / totalorcadoValorCompra) * 100);

            return $"{Math.Round(quebra, 2):n2}%";
        }

        /// <summary>
        /// Consumption as a share of realized purchase value per buyer; the result variable reuses
        /// the breakage name but holds the consumption ratio.
        /// </summary>
        private String Grid_RealizadoPercentualConsumoCustomAggregate(AggregateTemplateContext args)
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            if (args.Field == "Comprador")
            {
                var totalorcadoValorCompra = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoValorCompra);
                var totalorcadoConsumo = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoConsumo);

                if (totalorcadoValorCompra <= 0) return "0.00%";

                var quebra = ((totalorcadoConsumo / totalorcadoValorCompra) * 100);

                return $"{Math.Round(quebra, 2):n2}%";
            }

            return "0.00";
        }

        /// <summary>
        /// Overall consumption ratio over all rows, guarded by a positive purchase total.
        /// </summary>
        private String Grid_RealizadoPercentualConsumoCustomSummary()
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            var totalorcadoValorCompra = this.Data.Sum(x => x.RealizadoValorCompra);
            var totalorcadoConsumo = this.Data.Sum(x => x.RealizadoConsumo);

            if (totalorcadoValorCompra <= 0) return "0.00%";

            var quebra = ((totalorcadoConsumo / totalorcadoValorCompra) * 100);

            return $"{Math.Round(quebra, 2):n2}%";
        }

        /// <summary>
        /// Shows realized margin minus budgeted margin in percentage points for the group, handling
        /// the same three grouping fields as the realized-margin aggregate.
        /// </summary>
        private String Grid_PerformanceValorContribuicaoCustomAggregate(AggregateTemplateContext args)
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            if (args.Field == "NumeroLoja")
            {
                var totalorcadoVendaLiquida = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.OrcadoVendaLiquida);
                var totalorcadoValorContribuicao = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.OrcadoValorContribuicao);

                // A non-positive budgeted sales total makes the budgeted margin 0 instead of
                // failing, so the result then equals the realized margin alone.
                var totalorcado = totalorcadoVendaLiquida <= 0 ? 0 : ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

                var totalrealizadoVendaLiquida = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalrealizadoValorContribuicao = Data.Where(x => x.NumeroLoja == args.Key).Sum(x => x.RealizadoValorContribuicao);

                var totalrealizado = totalrealizadoVendaLiquida <= 0 ? 0 : ((totalrealizadoValorContribuicao / totalrealizadoVendaLiquida) * 100);

                // Each margin is rounded before subtracting, so the difference matches the
                // two-decimal figures shown elsewhere. Example: realized 15.006 becomes 15.01,
                // budget 12.004 becomes 12.00, and the result is 3.01.
                var performance = Math.Round(totalrealizado, 2) - Math.Round(totalorcado, 2);

                // No rounding is needed here because the difference of two two-decimal values
                // already has two decimals. A negative result means the realized margin is below
                // budget.
                return $"{performance:n2}%";
            }
            if (args.Field == "Mercadologico")
            {
                var totalorcadoVendaLiquida = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.OrcadoVendaLiquida);
                var totalorcadoValorContribuicao = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.OrcadoValorContribuicao);

                var totalorcado = totalorcadoVendaLiquida <= 0 ? 0 : ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

                var totalrealizadoVendaLiquida = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalrealizadoValorContribuicao = Data.Where(x => x.Mercadologico == args.Key).Sum(x => x.RealizadoValorContribuicao);

                var totalrealizado = totalrealizadoVendaLiquida <= 0 ? 0 : ((totalrealizadoValorContribuicao / totalrealizadoVendaLiquida) * 100);

                // Same rounding-then-subtracting step as the store branch, for a category group.
                var performance = Math.Round(totalrealizado, 2) - Math.Round(totalorcado, 2);

                return $"{performance:n2}%";
            }
            if (args.Field == "Comprador")
            {
                var totalorcadoVendaLiquida = Data.Where(x => x.Comprador == args.Key).Sum(x => x.OrcadoVendaLiquida);
                var totalorcadoValorContribuicao = Data.Where(x => x.Comprador == args.Key).Sum(x => x.OrcadoValorContribuicao);

                var totalorcado = totalorcadoVendaLiquida <= 0 ? 0 : ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

                var totalrealizadoVendaLiquida = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoVendaLiquida);
                var totalrealizadoValorContribuicao = Data.Where(x => x.Comprador == args.Key).Sum(x => x.RealizadoValorContribuicao);

                var totalrealizado = totalrealizadoVendaLiquida <= 0 ? 0 : ((totalrealizadoValorContribuicao / totalrealizadoVendaLiquida) * 100);

                // Same calculation for a buyer group.
                var performance = Math.Round(totalrealizado, 2) - Math.Round(totalorcado, 2);

                return $"{performance:n2}%";
            }

            // Groupings outside the three handled fields show "0.00".
            return "0.00";
        }

        /// <summary>
        /// Grand-total margin performance over all of Data. Each side is guarded separately, so a
        /// missing budget or missing sales affects only its own term.
        /// </summary>
        private String Grid_PerformanceValorContribuicaoCustomSummary()
        {
            if (this.SelectedFilter.ExibirDetalhes == false) return "0.00";

            var totalorcadoVendaLiquida = this.Data.Sum(x => x.OrcadoVendaLiquida);
            var totalorcadoValorContribuicao = this.Data.Sum(x => x.OrcadoValorContribuicao);

            var totalorcado = totalorcadoVendaLiquida <= 0 ? 0 : ((totalorcadoValorContribuicao / totalorcadoVendaLiquida) * 100);

            var totalrealizadoVendaLiquida = this.Data.Sum(x => x.RealizadoVendaLiquida);
            var totalrealizadoValorContribuicao = this.Data.Sum(x => x.RealizadoValorContribuicao);

            var totalrealizado = totalrealizadoVendaLiquida <= 0 ? 0 : ((totalrealizadoValorContribuicao / totalrealizadoVendaLiquida) * 100);

            // Rounding each total first keeps the footer consistent with the rounded margins shown
            // in the other summaries.
            var performance = Math.Round(totalrealizado, 2) - Math.Round(totalorcado, 2);

            return $"{performance:n2}%";
        }
    }
}
