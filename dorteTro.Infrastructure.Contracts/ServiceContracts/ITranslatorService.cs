/*
 * Declares a MEF-exported contract for one string helper that takes an input and an optional
 * initial value.
 */
using System;
using System.Windows;
using dorteTro.Infrastructure.Contracts.Models;
using System.ComponentModel.Composition;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{
  [InheritedExport]
  public interface ITranslatorService
  {
    string TranslationHelper(String input, string initialValue = "");
  }
}
