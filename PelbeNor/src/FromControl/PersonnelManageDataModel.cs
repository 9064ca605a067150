using Socket.DataPackRecive;

namespace PelbeNor.FromControl
{
    /// <summary>
    /// 群管理列表的一行
    /// </summary>
    public class PersonnelManageDataModel
    {
        public PersonnelManageDataModel(UserItem user)
        {
            UserName = user.username;
            id = user.id;
            power = user.power;
            // No expiry of its own shows "0", which the page replaces by the owner's.
            LeftTime = string.IsNullOrEmpty(user.sub_expire_time) ? "0" : user.sub_expire_time;
        }

        public bool check { get; set; }
        public string UserName { get; }
        public string id { get; }
        public string power { get; }
        public string LeftTime { get; set; }
    }
}
