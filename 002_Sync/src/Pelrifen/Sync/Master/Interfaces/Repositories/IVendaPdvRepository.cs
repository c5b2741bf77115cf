/*
 * Declares asynchronous sales queries, mostly per single store (id_loja or lojaId); the BuscarHoje
 * methods take a list of store ids. Results are DTO lists, except the BuscarQuantidadeCupom
 * methods, which return Collection<VendaCupomDTO> or, for the total, one VendaCupomDTO. Overloads
 * differ only by whether they take a single date or a dataInicial and dataFinal range.
 */
using System.Collections.ObjectModel;
using Pelrifen.Sync.Master.DTOs;
using Pelrifen.Sync.Master.DTOs.Analytics;

namespace Pelrifen.Sync.Master.Interfaces.Repositories;

public interface IVendaPdvRepository
{
    Task<List<DemonstrativoGerencialVendaPdvOutputDTO>> BuscarGerencialPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime data);
    Task<List<VendaPdvCupomOutputDTO>> BuscarCupomPor(int id_loja, DateTime dataInicial, DateTime dataFinal);
    Task<List<VendaPdvCupomMercadologicoOutputDTO>> BuscarCupomMercadologicoPor(int id_loja, int nivel, DateTime data);
    /// <summary>
    /// Two of the three BuscarHoje queries also filter by a mercadologicosId list and a nivel.
    /// BuscarHojeFinalizadoraPor takes only stores and a date.
    /// </summary>
    Task<List<VendaPdvHojeLojaOutputDTO>> BuscarHojeLojaPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data);
    Task<List<VendaPdvHojeMercadologicoOutputDTO>> BuscarHojeMercadologicoPor(List<int> id_lojas, List<int> mercadologicosId, int nivel, DateTime data);
    Task<List<VendaPdvHojeFinalizadoraOutputDTO>> BuscarHojeFinalizadoraPor(List<int> id_lojas, DateTime data);
    Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomLojaPor(int lojaId, DateTime dataInicial, DateTime dataFinal);
    /// <summary>
    /// The five mercadologico ids are optional and default to null, and nivel defaults to 0.
    /// Callers can therefore pass only the store and range.
    /// </summary>
    Task<VendaCupomDTO> BuscarQuantidadeCupomTotalPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    /// <summary>
    /// Unlike its neighbours, mercadologico1 is required here. Only mercadologico2 to
    /// mercadologico5 and nivel are optional.
    /// </summary>
    Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomMercadologicoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int mercadologico1, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
    Task<Collection<VendaCupomDTO>> BuscarQuantidadeCupomProdutoPor(int lojaId, DateTime dataInicial, DateTime dataFinal, int? mercadologico1 = null, int? mercadologico2 = null, int? mercadologico3 = null, int? mercadologico4 = null, int? mercadologico5 = null, int nivel = 0);
}
