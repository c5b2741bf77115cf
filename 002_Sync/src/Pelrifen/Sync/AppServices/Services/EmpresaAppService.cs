/*
 * Turns store (loja) rows from the local repository into Empresa records and exchanges them with
 * the remote API. Buscar and BuscarPor read stores and map each one field by field, and Incluir
 * and Alterar post or put the results. Get reads the API's list back. Every method except Get
 * rethrows failures as a plain Exception with only the original message.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Interfaces.ApiServices;
using Pelrifen.Sync.AppServices.Interfaces;
using Pelrifen.Sync.Master.Interfaces.Repositories;

namespace Pelrifen.Sync.AppServices.Services;

public class EmpresaAppService(IEmpresaApiService empresaApiService, ILojaRepository lojaRepository) : AppServiceBase, IEmpresaAppService
{
    private readonly IEmpresaApiService _empresaApiService = empresaApiService;
    private readonly ILojaRepository _lojaRepository = lojaRepository;

    public async Task<bool> Incluir(List<Empresa> empresas)
    {
        try
        {
            // An empty list returns false without calling the API, as does an unsuccessful
            // response.
            if (empresas.Count > 0)
            {
                var response = await _empresaApiService.PostAsync(empresas);

                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }
    public async Task<bool> Alterar(Empresa empresa)
    {
        try
        {
            // A null Empresa returns false and never reaches the API.
            if (empresa != null)
            {
                var response = await _empresaApiService.PutAsync(empresa, false);

                if (response.IsSuccess) return true;
            }

            return false;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public async Task<List<Empresa>> Buscar()
    {
        try
        {
            var empresas = new List<Empresa>();

            // Each store becomes one new Empresa with Id 0. DataCadastro is set to the local time
            // at mapping, and the other values are copied or formatted from the store.
            foreach (var item in await _lojaRepository.Buscar())
            {
                // The format strings only set a minimum digit count with leading zeros. Store 7
                // becomes "07" and store 123 stays "123". A Cep of 1310100 becomes "01310100", and
                // the Cnpj is padded to 14 digits. Empty text fields become null. A null text
                // field would throw on Length.
                empresas.Add(new()
                {
                    Id = 0,
                    LojaId = item.Id,
                    NumeroLoja = item.Id.ToString("d2"),
                    Tipo = "L",
                    Status = "A",
                    RazaoSocial = item.RazaoSocial,
                    NomeFantasia = item.NomeFantasia.Length == 0 ? null : item.NomeFantasia,
                    Endereco = item.Endereco.Length == 0 ? null : item.Endereco,
                    Numero = item.Numero.Length == 0 ? null : item.Numero,
                    Complemento = item.Complemento.Length == 0 ? null : item.Complemento,
                    Bairro = item.Bairro.Length == 0 ? null : item.Bairro,
                    MunicipioId = item.Id_Municipio,
                    EstadoId = item.Id_Estado,
                    Cep = item.Cep.ToString("d8"),
                    PaisId = item.Id_Pais,
                    Cnpj = item.Cnpj.ToString("d14"),
                    DataCadastro = DateTime.Now
                });
            }

            return empresas;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    public async Task<List<Empresa>> BuscarPor(List<int> ids)
    {
        try
        {
            var empresas = new List<Empresa>();

            // Builds the same mapping as Buscar, limited to the stores the repository returns for
            // the given ids.
            foreach (var item in await _lojaRepository.BuscarPor(ids))
            {
                empresas.Add(new()
                {
                    Id = 0,
                    LojaId = item.Id,
                    NumeroLoja = item.Id.ToString("d2"),
                    Tipo = "L",
                    Status = "A",
                    RazaoSocial = item.RazaoSocial,
                    NomeFantasia = item.NomeFantasia.Length == 0 ? null : item.NomeFantasia,
                    Endereco = item.Endereco.Length == 0 ? null : item.Endereco,
                    Numero = item.Numero.Length == 0 ? null : item.Numero,
                    Complemento = item.Complemento.Length == 0 ? null : item.Complemento,
                    Bairro = item.Bairro.Length == 0 ? null : item.Bairro,
                    MunicipioId = item.Id_Municipio,
                    EstadoId = item.Id_Estado,
                    Cep = item.Cep.ToString("d8"),
                    PaisId = item.Id_Pais,
                    Cnpj = item.Cnpj.ToString("d14"),
                    DataCadastro = DateTime.Now
                });
            }

            return empresas;
        }
        catch (Exception e)
        {
            throw new Exception(e.Message);
        }
    }

    /// <summary>
    /// Get is not wrapped in try/catch, so API exceptions surface unchanged. The "A" it passes is
    /// the same value Buscar writes into Status.
    /// </summary>
    public async Task<ApiResponseDTO<ICollection<EmpresaLojaOutputDTO>>> Get() => await _empresaApiService.GetAsync("A", false);
}
