using Socket.DataPackRecive;
using System.Collections.Generic;

namespace PelbeNor.Common
{
    /// <summary>
    /// 群成员按编号从小到大排序
    /// </summary>
    public class UserComparer : IComparer<UserItem>
    {
        public int Compare(UserItem x, UserItem y)
        {
            if (int.TryParse(x.id, out int a) && int.TryParse(y.id, out int b))
            {
                return a.CompareTo(b);
            }
            return string.CompareOrdinal(x.id, y.id);
        }
    }
}
