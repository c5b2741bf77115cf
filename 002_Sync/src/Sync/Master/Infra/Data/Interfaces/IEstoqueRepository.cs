/*
 * Data-access contract for stock data. It offers per-store queries by level and date, internal
 * transfers and transformed items, plus aggregate stock queries over a store list up to an end
 * date with an optional five-level Mercadologico filter.
 */
using Sync.Master.DTOs;
using Sync.Master.DTOs.Analytics;
using System.Collections.ObjectModel;

namespace Sync.Master.Infra.Data.Interfaces;

public interface IEstoqueRepository
{
    Task<List<EstoqueOutputDTO>> BuscarPor(int id_loja, int nivel, DateTime data);
    Task<List<EstoqueTransferenciaInternaDTO>> BuscarTransferenciaInternaPor(int id_loja, DateTime data);
    /// <summary>
    /// The argument order is date before nivel here but nivel before date in BuscarPor, so
    /// positional calls must follow each signature.
    /// </summary>
    Task<List<EstoqueTransformadoDTO>> BuscarTransformadoPor(int id_loja, DateTime data, int nivel);

    /// <summary>
    /// The aggregates take only an end date, with no start date. The nullable Mercadologico
    /// arguments default to null and nivel defaults to 0.
    /// </summary>
    Task<EstoqueDTO> BuscarEstoqueTotalPor
    (
        List<int> lojasId,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Same parameters as the total query, but it returns a collection of EstoqueDTO rows instead
    /// of one.
    /// </summary>
    Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoLojaPor
    (
        List<int> lojasId,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );

    /// <summary>
    /// Same parameters and return type as the store grouping above.
    /// </summary>
    Task<Collection<EstoqueDTO>> BuscarEstoqueGrupoProdutoPor
    (
        List<int> lojasId,
        DateTime dataFinal,
        int? mercadologico1 = null,
        int? mercadologico2 = null,
        int? mercadologico3 = null,
        int? mercadologico4 = null,
        int? mercadologico5 = null,
        int nivel = 0
    );
}
