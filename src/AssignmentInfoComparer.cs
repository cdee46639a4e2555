/*
 * Decides when two assignment infos count as equal. They match when they are the same object, or
 * when their children match pair by pair in order and the supplied comparer accepts register infos
 * built from each. Hashing uses only mode and platform type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.InterfaceDefinitions.PlatformManagement.Assignment;
using torneTec.PlatformManagement.Foundation;

namespace torneTec.PlatformAdapterObjects
{
    public sealed class AssignmentInfoComparer : IEqualityComparer<IAssignmentInfo>
    {
        private readonly IEqualityComparer<torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo> regInfoCmp;

        public AssignmentInfoComparer(IEqualityComparer<torneTec.InterfaceDefinitions.PlatformManagement.IPlatformRegisterInfo> regInfoCmp)
        {
            this.regInfoCmp = regInfoCmp;
        }
        public bool Equals(IAssignmentInfo x, IAssignmentInfo y)
        {
            if (ReferenceEquals(x, y))
                return true;

            // Children are compared with this same comparer, so whole subtrees must match, in the
            // same order.
            if (!x.Children.SequenceEqual(y.Children, this))
                return false;

            return regInfoCmp.Equals(PlatformRegisterInfo.Create(x),
                                     PlatformRegisterInfo.Create(y));
        }

        public int GetHashCode(IAssignmentInfo obj)
        {
            return (int)obj.Mode ^ obj.PlatformType.GetHashCode();
        }
    }
}
