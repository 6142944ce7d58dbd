using ELMEREX;
using UnityEngine;
using System.Runtime;

namespace ELMEREX
{
    public interface IBattle
    {
        /// <summary>
        /// 实例化数据配置
        /// </summary>
        void Init();

        /// <summary>
        /// 设置主题
        /// </summary>
        /// <param name="s">主题</param>
        void SetTheme(config_theme s);
        /// <summary>
        /// 设置战斗类型
        /// </summary>
        /// <param name="bt">战斗类型</param>
        void SetType(BattleType bt);

        /// <summary>
        /// 获取神界主题
        /// </summary>
        /// <returns></returns>
        config_theme GetTheme();

        /// <summary>
        /// It takes a delta, so Unity's parameterless Update message never reaches it; the owner
        /// must call it.
        /// </summary>
        void Update(float delta);

        void OnDestroy();
    }

    public interface IPauseObj
    {
        void Pause();
        void Resume();
    }
}
