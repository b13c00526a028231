using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace GameEngine
{
    /// <summary>
    /// Сглаживатель значений через time
    /// 
    /// ВНИМАНИЕ
    /// Класс использует Core.TotalTimeElapsed. Это значит, что время, если игра приостановлена, все равно будет течь
    /// </summary>
    public class Smoother
    {
        /// <summary>
        /// Holds at most one running smoothing per id; starting an id again overwrites its entry.
        /// </summary>
        private readonly Dictionary<string, SmoothInfo> _smoothInfoDictionary = new Dictionary<string, SmoothInfo>();

        /// <summary>
        /// Запустить сглаживание значения по идентификатору
        /// </summary>
        /// <param name="id">Имя идентификатора</param>
        /// <param name="startTime">Время старта</param>
        /// <param name="duration">Продолжительность</param>
        /// <param name="originValue">Начальное значение</param>
        /// <param name="targetValue">Конечное значение</param>
        /// <param name="smoothType">Тип сглаживания</param>
        public void Start(string id,
                          float startTime,
                          float duration,
                          float originValue,
                          float targetValue,
                          SmoothType smoothType)
        {
            // Restarting an id discards the previous curve entirely, so the value jumps to the new
            // originValue at startTime.
            var info = new SmoothInfo(startTime, duration, originValue, targetValue, smoothType);
            if (_smoothInfoDictionary.ContainsKey(id))
                _smoothInfoDictionary[id] = info;
            else
                _smoothInfoDictionary.Add(id, info);
        }

        /// <summary>
        /// Запустить сглаживание значения по идентификатору
        /// </summary>
        /// <param name="id">Имя идентификатора</param>
        /// <param name="duration">Продолжительность</param>
        /// <param name="originValue">Начальное значение</param>
        /// <param name="targetValue">Конечное значение</param>
        /// <param name="smoothType">Тип сглаживания</param>
        public void Start(string id,
                          float duration,
                          float originValue,
                          float targetValue,
                          SmoothType smoothType)
        {
            // Starts from the current total game time, which keeps running while the game is
            // paused.
            Start(id, Core.TotalTimeElapsed, duration, originValue, targetValue, smoothType);
        }

        /// <summary>
        /// Получить сглаженное значение по идентификатору
        /// </summary>
        /// <param name="id">Имя идентификатора</param>
        /// <returns>Флоат значение</returns>
        public float GetValue(string id)
        {
            SmoothInfo info;
            _smoothInfoDictionary.TryGetValue(id, out info);
            // An id that was never started reads as 0, not as any origin value.
            if (info == null) return 0;

            // время задачи старта не пришло
            if (info.StartTime > Core.TotalTimeElapsed) return info.OriginValue;

            // время задачи прошло
            if (info.EndTime < Core.TotalTimeElapsed) return info.TargetValue;

            // Both earlier checks passed, so progress lies in [0,1]. With start 2, duration 4 and
            // current time 3, progress is 0.25.
            var progress = (Core.TotalTimeElapsed - info.StartTime) / info.Duration;
            return FromProgress(progress, info.OriginValue, info.TargetValue, info.SmoothType);
        }

        /// <summary>
        /// Сгладить прогресс, существующий в диапазоне [0,1] в соответсвии с заданным типом сглаживания. Возвращается новое значение из диапазона [0,1]
        /// </summary>
        public float Smooth(float progress, SmoothType smoothType)
        {
            var smoother = GetSmootherCalculator(smoothType);
            // Out-of-range ratios are clamped here, so callers may pass values past 1 and get the
            // final point of the curve.
            var clampedProgress = MyMathHelper.Clamp(progress, 0, 1);
            return smoother(clampedProgress);
        }

        /// <summary>
        /// Сгладить прогресс, существующий в диапазоне [0,1] в соответсвии с заданным типом сглаживания. Возвращается сглаженное значение в соответствующем диапазоне
        /// </summary>
        public float FromProgress(float progress, float originValue, float targetValue, SmoothType smoothType)
        {
            var smoothedProgress = Smooth(progress, smoothType);
            return ApplyScale(smoothedProgress, originValue, targetValue);
        }

        /// <summary>
        /// Сгладить значение от начального до конечного с учетом продолжительности и пройденного времени
        /// </summary>
        public float FromElapsedTime(float elapsedTime, float duration, float originValue, float targetValue, SmoothType smoothType)
        {
            var linearPassedRatio = elapsedTime / duration;
            return FromProgress(linearPassedRatio, originValue, targetValue, smoothType);
        }

        /// <summary>
        /// Сгладить значение от начального до конечного с учетом продолжительности, пройденного времени и задержки старта
        /// </summary>
        public float FromElapsedTime(float elapsedTime, float startTime, float duration, float originValue, float targetValue, SmoothType smoothType)
        {
            // elapsedTime is used unchanged, so it must already be measured from startTime.
            if (Core.TotalTimeElapsed < startTime)
                return originValue;
            return FromElapsedTime(elapsedTime, duration, originValue, targetValue, smoothType);
        }

        /// <summary>
        /// Сгладить значение от текущего до конечного с учетом оставшегося времени
        /// </summary>
        public float FromTimeLeft(float timeLeft, float currentValue, float targetValue, SmoothType smoothType)
        {
            // timeLeft of zero or less gives a ratio of 1, which jumps straight to targetValue.
            var linearPassedRatio = 1f;
            if (timeLeft > 0)
            {
                // Converts seconds left to frames at 60 per second, rounded. 0.1 s gives 6 frames
                // and a ratio of 1/6. Called once per frame with the last result as currentValue,
                // this covers 1/frameCount of the remaining gap each frame. Below 1/120 s
                // frameCount is 0 and the float division gives positive infinity.
                var frameCount = (int)(0.5f + timeLeft * 60);
                linearPassedRatio = 1f / frameCount;
            }
            var normalizedValue = Smooth(linearPassedRatio, smoothType);
            return ApplyScale(normalizedValue, currentValue, targetValue);
        }

        /// <summary>
        /// Сгладить значение от начального до конечного с учетом времени, которое должно пройти и текущего времени
        /// </summary>
        public float FromTargetTime(float targetTime, float currentValue, float targetValue, SmoothType smoothType)
        {
            var currentTime = Core.TotalTimeElapsed;
            // Once targetTime has passed, the difference is negative and the result is
            // targetValue.
            return FromTimeLeft(targetTime - currentTime, currentValue, targetValue, smoothType);
        }

        /// <summary>
        /// Применить к прогрессу смещение начала отсчета и масштаб
        /// </summary>
        public float ApplyScale(float progress, float originValue, float targetValue)
        {
            // Linear interpolation: origin 10, target 20, progress 0.25 gives 12.5. Progress
            // outside [0,1] extrapolates.
            return originValue + progress * (targetValue - originValue);
        }

        /// <summary>
        /// Применить к текущему значению смещение отсчета
        /// </summary>
        public float ApplyNormalize(float currentValue, float originValue, float targetValue)
        {
            // Inverse of ApplyScale. Equal origin and target give a float division by zero, which
            // yields infinity or NaN rather than an exception.
            return (currentValue - originValue) / (targetValue - originValue);
        }

        private static SmootherDelegate GetSmootherCalculator(SmoothType smoothType)
        {
            SmootherDelegate calculator;
            switch (smoothType)
            {
                case SmoothType.Linear:
                    calculator = CalculateLinear;
                    break;
                case SmoothType.EaseIn:
                    calculator = CalculateEaseIn;
                    break;
                case SmoothType.EaseOut:
                    calculator = CalculateEaseOut;
                    break;
                case SmoothType.EaseInOut:
                    calculator = CalculateEaseInOut;
                    break;
                case SmoothType.Continuous:
                    calculator = CalculateContinuous;
                    break;
                // Any unlisted enum value falls back to EaseInOut.
                default:
                    calculator = CalculateEaseInOut;
                    break;
            }
            return calculator;
        }

        private static float CalculateLinear(float progress)
        {
            return progress;
        }

        /// <summary>
        /// Public curves do not clamp their input.
        /// </summary>
        public static float CalculateEaseIn(float progress)
        {
            // Sine from -pi/2 to 0, shifted up by 1: slow start, fast finish. Progress 0.5 gives
            // about 0.293.
            var angle = MyMathHelper.HalfPi * (progress - 1);
            return 1 + (float)Math.Sin(angle);
        }

        public static float CalculateEaseOut(float progress)
        {
            // Quarter sine wave: fast start, slow finish. Progress 0.5 gives about 0.707.
            var angle = MyMathHelper.HalfPi * progress;
            return (float)Math.Sin(angle);
        }

        public static float CalculateEaseInOut(float progress)
        {
            // Half sine wave mapped to [0,1]: slow at both ends, 0.5 at the midpoint.
            var angle = MyMathHelper.Pi * progress - MyMathHelper.HalfPi;
            return .5f + .5f * (float)Math.Sin(angle);
        }

        public static float CalculateContinuous(float progress)
        {
            // Full sine period: rises from 0 to 1 at progress 0.5, then returns to 0 at 1, so the
            // value goes origin, target, origin.
            var angle = MyMathHelper.DoublePi * progress - MyMathHelper.HalfPi;
            return .5f + .5f * (float)Math.Sin(angle);
        }
    }

    internal class SmoothInfo
    {
        public float StartTime;
        public float Duration;
        public float EndTime;
        public float OriginValue;
        public float TargetValue;
        public SmoothType SmoothType;

        public SmoothInfo(float startTime, float duration, float originValue, float targetValue, SmoothType smoothType)
        {
            StartTime = startTime;
            Duration = duration;
            // Cached from the other two fields. Changing StartTime or Duration later does not
            // update it.
            EndTime = startTime + duration;
            OriginValue = originValue;
            TargetValue = targetValue;
            SmoothType = smoothType;
        }
    }
}
