/*
 * Service contract that returns teasers, product teasers and infos for a menu. [InheritedExport]
 * has MEF export each implementing class under this contract.
 */
using dorteTro.Infrastructure.Contracts.Models;
using System.ComponentModel.Composition;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{  
    [InheritedExport]
    public interface IInfoService
    {
        TeasersModel GetTeasers(ProductMenuModel context);
        TeasersModel GetProductTeasers(ProductMenuModel context);
        InfosModel GetInfos(ProductMenuModel context);



    }
   
}
