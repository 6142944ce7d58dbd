/*
 * Each frame this moves the object forward along its own local axis at a random speed. After
 * LifeTime seconds it snaps the object back to its starting local position and picks a new speed,
 * so the drift repeats forever.
 */
using UnityEngine;

namespace ELMEREX
{
    public class CloudEff : MonoBehaviour
    {
        public float MaxSpeed = 5f;

        public float MinSpeed = 1f;

        public float LifeTime = 3f;

        Vector3 _startPos;

        float _speed;

        float _life;

        Vector3 _dir;

        // Use this for initialization
        void Start()
        {
            _startPos = this.transform.localPosition;

            StartToMove();
        }

        void StartToMove()
        {
            transform.localPosition = _startPos;

            // The speed is applied per frame, not per second. With MinSpeed 1 and MaxSpeed 5 it
            // falls between 0.01 and 0.05 units each Update, so the distance covered depends on
            // frame rate.
            _speed = UnityEngine.Random.Range(MinSpeed, MaxSpeed) * 0.01f;

            _life = LifeTime;
        }

        // Update is called once per frame
        void Update()
        {
            transform.Translate(Vector3.forward * _speed);
            _life -= Time.deltaTime;
            if (_life <= 0)
            {
                StartToMove();
            }

        }

    }
}
