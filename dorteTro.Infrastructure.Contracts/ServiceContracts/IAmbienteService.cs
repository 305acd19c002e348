/*
 * Service contract for ambiente lookups. [InheritedExport] makes MEF export every implementing
 * class under this interface.
 */
using dorteTro.Infrastructure.Contracts.Models;
using System.ComponentModel.Composition;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{  
    [InheritedExport]
    public interface IAmbienteService
    {
        Ambientes GetAmbientes();
        Ambientes GetFittingAmbientes(ProductModel product);
    }
   
}
