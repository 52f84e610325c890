/*
 * Defines the abstract contract for turning a read-only set of update packages into an ordered
 * collection. Deriving from MarshalByRefObject lets a handler be called across application
 * domains.
 */
using System;
using System.Collections.ObjectModel;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced
{
   public abstract class UpdatePackageApplicabilityHandler : MarshalByRefObject
   {
      public abstract Collection<UpdatePackage> DetermineUpdatePackageSequence(ReadOnlyCollection<UpdatePackage> packages);
   }
}
