/*
 * Turns store rows read from the local repository into Empresa records and exchanges them with a
 * remote API. Buscar and BuscarPor load all stores, or those for the given ids, through
 * ILojaRepository and map each one by identical rules. Incluir posts such a list, Alterar puts a
 * single record, and Get reads records back from the API. Failures inside the try blocks reach
 * callers as a plain Exception holding only the original message, without the original type or
 * inner exception.
 */
using Infrastructure.Services.ApiClient.Interface;
using Sync.AppServices.Interfaces;
using Sync.Master.Infra.Data.Interfaces;
using Pelrifen.Domain.Entities;

namespace Sync.AppServices.Services;

public class EmpresaAppService : AppServiceBase, IEmpresaAppService
{
    private readonly IEmpresaApiService _empresaApiService;
    private readonly ILojaRepository _lojaRepository;

    public EmpresaAppService(IEmpresaApiService empresaApiService, ILojaRepository lojaRepository)
    {
        _empresaApiService = empresaApiService;
        _lojaRepository = lojaRepository;
    }

    public async Task<bool> Incluir(List<Empresa> empresas)
    {
        try
        {
            // A count of zero returns false without contacting the API, and a non-success result
            // also yields false rather than throwing.
            if (empresas.Count <= 0)
                return false;

            var result = await _empresaApiService.PostAsync(empresas);

            if (result.IsSuccess)
                return true;

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<bool> Alterar(Empresa empresa)
    {
        try
        {
            // A null record returns false, and the second argument to PutAsync is false on every
            // call.
            if (empresa == null)
                return false;

            var result = await _empresaApiService.PutAsync(empresa, false);

            if (result.IsSuccess)
                return true;

            return false;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<List<Empresa>> Buscar()
    {
        try
        {
            // BuscarPor repeats this mapping, so both paths send records of the same shape only
            // while the two copies are kept in step.
            var lojas = await _lojaRepository.Buscar();

            var empresas = new List<Empresa>();
            foreach (var loja in lojas)
            {
                // Each store becomes a new record with Id 0, Tipo "L", Status "A" and DataCadastro
                // set to the local time inside the loop. Numbers are zero-padded: store id 7 gives
                // NumeroLoja "07", Cep 1310100 gives "01310100", and Cnpj is padded to 14 digits.
                // Empty NomeFantasia, Endereco, Numero and Bairro become null. Those four are read
                // through .Length, so they must not be null, while Complemento is checked with
                // IsNullOrEmpty and may be.
                empresas.Add(new Empresa
                {
                    Id = 0,
                    LojaId = loja.Id,
                    NumeroLoja = loja.Id.ToString("D2"),
                    Tipo = "L",
                    Status = "A",
                    RazaoSocial = loja.RazaoSocial,
                    NomeFantasia = loja.NomeFantasia.Length == 0 ? null : loja.NomeFantasia,
                    Endereco = loja.Endereco.Length == 0 ? null : loja.Endereco,
                    Numero = loja.Numero.Length == 0 ? null : loja.Numero,
                    Complemento = string.IsNullOrEmpty(loja.Complemento) ? null : loja.Complemento,
                    Bairro = loja.Bairro.Length == 0 ? null : loja.Bairro,
                    MunicipioId = loja.Id_Municipio,
                    EstadoId = loja.Id_Estado,
                    Cep = loja.Cep.ToString("D8"),
                    PaisId = loja.Id_Pais,
                    Cnpj = loja.Cnpj.ToString("D14"),
                    DataCadastro = DateTime.Now
                });
            }

            return empresas;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    public async Task<List<Empresa>> BuscarPor(List<int> ids)
    {
        try
        {
            var lojas = await _lojaRepository.BuscarPor(ids);

            var empresas = new List<Empresa>();
            foreach (var loja in lojas)
            {
                empresas.Add(new Empresa
                {
                    Id = 0,
                    LojaId = loja.Id,
                    NumeroLoja = loja.Id.ToString("D2"),
                    Tipo = "L",
                    Status = "A",
                    RazaoSocial = loja.RazaoSocial,
                    NomeFantasia = loja.NomeFantasia.Length == 0 ? null : loja.NomeFantasia,
                    Endereco = loja.Endereco.Length == 0 ? null : loja.Endereco,
                    Numero = loja.Numero.Length == 0 ? null : loja.Numero,
                    Complemento = string.IsNullOrEmpty(loja.Complemento) ? null : loja.Complemento,
                    Bairro = loja.Bairro.Length == 0 ? null : loja.Bairro,
                    MunicipioId = loja.Id_Municipio,
                    EstadoId = loja.Id_Estado,
                    Cep = loja.Cep.ToString("D8"),
                    PaisId = loja.Id_Pais,
                    Cnpj = loja.Cnpj.ToString("D14"),
                    DataCadastro = DateTime.Now
                });
            }

            return empresas;
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
    }

    /// <summary>
    /// Forwards to the API with the fixed arguments "A" and false and returns the response
    /// unchanged; there is no try/catch, so exceptions pass through with their original type.
    /// </summary>
    public async Task<Domain.Dtos.ApiResponseDTO<ICollection<Domain.Dtos.EmpresaLojaOutputDTO>>> Get()
    {
        return await _empresaApiService.GetAsync("A", false);
    }
}
