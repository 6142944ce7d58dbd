namespace ELMEREX
{
    /// <summary>
    /// The player's level and experience as recorded at the last UpdateRecord, so a result screen
    /// can show the change since then.
    /// </summary>
    public class UserLvInfo
    {
        public int Lv = 1;
        public int Exp;

        public void UpdateRecord()
        {
            UserModel userModel = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();
            Lv = userModel.GetLv();
            Exp = userModel.GetExp();
        }
    }
}
