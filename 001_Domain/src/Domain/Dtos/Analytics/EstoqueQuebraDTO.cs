namespace Pelrifen.Domain.Dtos.Analytics;

/// <summary>
/// Breakage rows have the loss shape (MetasPerdaQuebraDTO holds either).
/// </summary>
public class EstoqueQuebraDTO : EstoquePerdaDTO { }

public class EstoqueQuebraTipoMotivoDTO : EstoquePerdaTipoMotivoDTO { }

public class EstoqueQuebraMotivoDTO : EstoquePerdaMotivoDTO { }
