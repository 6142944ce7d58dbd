/*
 * Unity component that tags a tower object with an id and its owning Player. Both are set only
 * through Init and exposed read-only, so they stay 0 and null until Init runs.
 */
using UnityEngine;

namespace ELMEREX
{
    public class Tower : MonoBehaviour
    {
        private Player _player;
        /// <summary>
        /// Owner
        /// </summary>
        public Player Player
        {
            get
            {
                return _player;
            }
        }

        private int _id;
        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            get
            {
                return _id;
            }
        }

        public void Init(int id, Player p)
        {
            _id = id;
            _player = p;
        }
    }
}
