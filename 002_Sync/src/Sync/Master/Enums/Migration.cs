namespace Sync.Master.Enums;

/// <summary>
/// Setup wizard steps, as stored in the ini's Geral/StepByStep (3 = setup done).
/// </summary>
public static class Migration
{
    public enum StepByStep
    {
        ConexaoBancoDados = 0,
        ChaveAcesso = 1,
        EspelharDados = 2
    }
}
