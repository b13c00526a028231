using System.Collections.Generic;
using Xen;

namespace GameEngine
{
    /// <summary>
    /// можно добавлять важные таймеры, проверение которых нужно делать так часто, как это возможно
    /// </summary>
    public class TimerManager : IUpdate
    {
        /// <summary>
        /// Seconds accumulated since each timer's last reset.
        /// </summary>
        private Dictionary<string, float> timerRegistry = new Dictionary<string,float>();

        /// <summary>
        /// получить время таймера по его id
        /// </summary>
        /// <param name="timerId">id таймера</param>
        /// <returns></returns>
        public float getTime(string timerId)
        {
            float timer = 0;
            if (timerRegistry.ContainsKey(timerId))
            {
                timer = timerRegistry[timerId];
            }
            else
            {
                // An unknown timer is registered as already long expired. Adding frame deltas to
                // float.MaxValue leaves it unchanged.
                timer = float.MaxValue;
                timerRegistry.Add(timerId, timer);
            }

            return timer;
        }

        /// <summary>
        /// обнулить таймер
        /// </summary>
        /// <param name="timerId">id таймера</param>
        public void resetTime(string timerId)
        {
            if (timerRegistry.ContainsKey(timerId))
            {
                timerRegistry[timerId] = 0;
            }
            else
            {
                timerRegistry.Add(timerId, 0f);
            }
        }

        #region IUpdate Members
        /// обновлять таймеры с наибольшей скоростью
        public Xen.UpdateFrequency Update(Xen.UpdateState state)
        {
            // Keys are copied first so the loop does not modify the dictionary it is enumerating.
            List<string> keys = new List<string>(timerRegistry.Keys);
            foreach (string key in keys)
            {
                timerRegistry[key] += state.DeltaTimeSeconds;
            }
            // Asks Xen to update this every frame at 60 Hz.
            return Xen.UpdateFrequency.FullUpdate60hz;
        }

        #endregion

        public void clear()
        {
            // After clearing, getTime reports every timer as float.MaxValue again.
            timerRegistry.Clear();
        }
    }
}
