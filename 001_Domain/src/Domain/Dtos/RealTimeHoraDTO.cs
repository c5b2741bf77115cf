namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries values for one Hora. LabelVenda and LabelSaldo are formatted as currency on read, but
/// LabelParticipacao is set directly.
/// </summary>
public class RealTimeHoraDTO
{
    public int Hora { get; set; }
    public decimal Venda { get; set; }
    public string LabelVenda => $"{Venda:c2}";        
    public double Participacao { get; set; }
    public string LabelParticipacao { get; set; }
    
    public decimal Saldo { get; set; }
    public string LabelSaldo => $"{Saldo:c2}";
}
