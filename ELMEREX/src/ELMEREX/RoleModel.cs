/*
 * Placeholder IModel implementation for the role feature named "role": it only stores the
 * presenter it is given, and its Clear, Init, RegistNetMessage, SendNetMsg and PreViewData methods
 * are empty, so it neither registers nor handles any messages.
 */
using System;
namespace ELMEREX
{
    /// <summary>
    /// 干员功能前端协议mvc实现
    /// </summary>
    public class RoleModel : IModel
    {

        private Presenter m_presenter;

        public RoleModel() { }
        #region IModel 成员

        /// <summary>
        /// presenter
        /// </summary>
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }
            set
            {
                m_presenter = value;
            }
        }
        /// <summary>
        /// model name
        /// </summary>
        public String Name
        {
            // Fixed key "role" for this model.
            get { return "role"; }
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {

        }
        /// <summary>
        /// 加载数据
        /// </summary>
        public void Init()
        {
        }
        /// <summary>
        /// 注册协议
        /// </summary>
        public void RegistNetMessage()
        {

        }


        #endregion
        ///<summary> 
        /// 发送协议
        /// </summary>
        public void SendNetMsg(Int16 msgid)
        {

        }

        public void PreViewData(string[] param)
        {

        }
    }
}
