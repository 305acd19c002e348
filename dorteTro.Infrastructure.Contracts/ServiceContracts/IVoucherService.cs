/*
 * Declares a MEF-exported contract for a voucher lookup on an order header and a redeem call that
 * reports success as a boolean.
 */
using System.ComponentModel.Composition;
using System.Windows;
using dorteTro.Infrastructure.Contracts.Models;
using Microsoft.Practices.Prism.Regions;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{
  [InheritedExport]
  public interface IVoucherService
  {

    void GetVoucher(OrderHeaderModel orderheader);
    bool RedeemVoucher(VoucherModel voucher);


  }
}
