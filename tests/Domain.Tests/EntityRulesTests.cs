/*
 * Pins the domain rules that live in entities and DTOs: CNPJ check-digit validation, the net value
 * of financial and management data rows with their clamped adjustments, and the reserve, result
 * and advice of the result panel. Each test builds its object in memory and then changes one
 * property to reach the edge case.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Validations;

namespace Domain.Tests;

public class EntityRulesTests
{
    [Fact]
    public void CnpjCheckDigitsAreVerified()
    {
        // Punctuation is accepted and the two check digits must match the first twelve digits.
        Assert.True(CNPJValidation.IsCnpj("11.222.333/0001-81"));
        Assert.False(CNPJValidation.IsCnpj("11.222.333/0001-82"));
        // An all-zero number is refused even though it has 14 digits, and 13 digits are refused as
        // well.
        Assert.False(CNPJValidation.IsCnpj("00000000000000"));
        Assert.False(CNPJValidation.IsCnpj("1122233300018"));
    }

    [Fact]
    public void DadoFinanceiroComputesTheNetValueAndClampsItsAdjustments()
    {
        var dado = new DadoFinanceiro { ValorParcela = 100, ValorAcrescimo = 10, ValorAbatimento = 20, ValorDeducao = 5 };
        // Net value is 100 + 10 - 20 - 5 = 85.
        Assert.Equal(85, dado.ValorLiquido);

        dado.ValorDeducao = 200;
        // A deduction larger than the installment reads back as 0 rather than being kept.
        Assert.Equal(0, dado.ValorDeducao);

        dado.ValorParcela = 0;
        // With no installment value, the abatement and the addition also read as 0, so the net
        // value is 0.
        Assert.Equal(0, dado.ValorAbatimento);
        Assert.Equal(0, dado.ValorAcrescimo);
        Assert.Equal(0, dado.ValorLiquido);
    }

    [Fact]
    public void DadoGerencialComputesTheNetValueAndDropsAnExcessiveAbatement()
    {
        var dado = new DadoGerencial { ValorParcela = 100, ValorAcrescimo = 10, ValorAbatimento = 30 };
        // Net value is 100 + 10 - 30 = 80; this entity has no deduction.
        Assert.Equal(80, dado.ValorLiquido);

        dado.ValorAbatimento = 500;
        // An abatement larger than the installment is reset to 0.
        Assert.Equal(0, dado.ValorAbatimento);
    }

    [Fact]
    public void ResultPanelComputesReserveAndResultAndAdvises()
    {
        var painel = new MetricaPainelResultadoDTO
        {
            ValorContribuicao = 10000, MargemReserva = 5, SaldoDespesas = 200, ValorPerda = 300, ValorQuebra = 100
        };
        // The reserve is 5 percent of the contribution of 10000, which is 500.
        Assert.Equal(500, painel.ValorReserva);
        Assert.Equal(300, painel.Resultado);
        // For these inputs the result is 300 and no action is suggested; raising the loss to 700
        // turns the result negative and an action text appears.
        Assert.True(string.IsNullOrEmpty(painel.AnaliseResultadoMetrica.Acao));

        painel.ValorPerda = 700;
        Assert.True(painel.Resultado < 0);
        Assert.False(string.IsNullOrEmpty(painel.AnaliseResultadoMetrica.Acao));
    }
}
