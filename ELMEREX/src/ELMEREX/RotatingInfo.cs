namespace ELMEREX
{
    public class RotatingInfo
    {
        /// <summary>
        /// Identifies the layer that is turning.
        /// </summary>
        public int layerID;

        /// <summary>
        /// 当前的索引组
        /// </summary>
        public int firstIndex;

        /// <summary>
        /// 其他索引组 第一个永远是跟firstIndex的正对面 如果不存在传-1
        /// </summary>
        public int otherIndex;
    }
}
