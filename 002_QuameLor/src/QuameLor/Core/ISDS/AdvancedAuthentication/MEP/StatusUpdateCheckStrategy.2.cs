using System;

namespace QuameLor.Core.ISDS.AdvancedAuthentication.MEP
{
    /// <summary>
    /// Konstantní strategie pro kontrolu aktualizace ověřovacího jetonu.
    /// </summary>
    public class ConstantStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        /// <summary>
        /// Maximální počet požadavků
        /// </summary>
        int maxRequestCount;

        /// <summary>
        /// Aktuální počet požadavků
        /// </summary>
        int currentRequestCount = 1;

        /// <summary>
        /// Inicializuje novou instanci třídy pro opětovný dotaz na aktualizovaný stav ověřovacího jetonu.
        /// </summary>
        /// <param name="delay">Doba čekání v sekundách</param>
        /// <param name="maxRequestCount">Maximální počet požadavků</param>
        public ConstantStatusUpdateCheckStrategy(int delay, int maxRequestCount = 6)
            : base(delay)
        {
            // Values below one are raised to one, so at least one request is always allowed.
            this.maxRequestCount = Math.Max(maxRequestCount,  1);
		}

        /// <summary>
        /// Aktualizuje aktuální dobu čekání.
        /// </summary>
        public override void UpdateDelay()
        {
            // Only the request count grows here. The delay stays at the value given to the
            // constructor for every wait.
            currentRequestCount++;
        }

        /// <summary>
        /// Vrací hodnotu určující, zda má být provedena dodatečná žádost o zjištění aktualizace ověřovacího jetonu,
        /// tj. aktuální počet požadavků nepřekročil maximální počet požadavků.
        /// </summary>
        /// <returns>True, pokud může být proveden další požadavek, jinak False.</returns>
        public override bool CanWaitMore()
        {
            // The count starts at 1. With the default limit of 6, this returns true until
            // UpdateDelay has run six times (count 7).
            return currentRequestCount <= maxRequestCount;
        }

        /// <summary>
        /// Vrací textovou reprezentaci objektu.
        /// </summary>
        /// <returns>Textová reprezentace objektu.</returns>
        public override string ToString()
        {
            // mCurrentDelay never changes in this class, so this shows the fixed delay passed to
            // the constructor.
            return GetType().Name + " (" + mCurrentDelay + ", " + maxRequestCount + ")";
        }
    }

    /// <summary>
    /// Geometrická strategie pro kontrolu aktualizace ověřovacího jetonu.
    /// </summary>
    public class GeometricStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        /// <summary>
        /// Maximální doba čekání v sekundách
        /// </summary>
        int maxRequestDelay;

        /// <summary>
        /// Inicializuje novou instanci třídy pro opětovný dotaz na aktualizovaný stav ověřovacího jetonu.
        /// </summary>
        /// <param name="maxRequestDelay">Maximální doba čekání v sekundách</param>
        public GeometricStatusUpdateCheckStrategy(int maxRequestDelay = 64)
            : base(1)
        {
            // Limits below two are raised to two, so the first doubling (1 to 2) is still allowed.
            this.maxRequestDelay = Math.Max(maxRequestDelay, 2);
        }

        /// <summary>
        /// Aktualizuje aktuální dobu čekání.
        /// </summary>
        public override void UpdateDelay()
        {
            // Doubling zero would keep the delay at zero forever, so zero is first lifted to one.
            if (mCurrentDelay == 0)
            {
                mCurrentDelay = 1;
                return;
            }
            // With the default limit of 64 the delays run 1, 2, 4, 8, 16, 32, 64. The next value,
            // 128, makes CanWaitMore false.
            mCurrentDelay = mCurrentDelay * 2;
        }

        /// <summary>
        /// Vrací hodnotu určující, zda má být provedena dodatečná žádost o zjištění aktualizace ověřovacího jetonu,
        /// tj. aktuální doba čekání nepřekročila maximální povolenou dobu čekání.
        /// </summary>
        /// <returns>True, pokud může být nastavena / zvětšena doba čekání, jinak False.</returns>
        public override bool CanWaitMore()
        {
            // A delay equal to the limit is still allowed.
            return mCurrentDelay <= maxRequestDelay;
        }

        /// <summary>
        /// Vrací textovou reprezentaci objektu.
        /// </summary>
        /// <returns>Textová reprezentace objektu.</returns>
        public override string ToString()
        {
            return GetType().Name + " (" + maxRequestDelay + ")";
        }
    }

    /// <summary>
    /// Lineární strategie pro kontrolu aktualizace ověřovacího jetonu.
    /// </summary>
    public class LinearStatusUpdateCheckStrategy : StatusUpdateCheckStrategy
    {
        /// <summary>
        /// Hodnota inicializačního zpoždění.
        /// </summary>
        private int mStartDelay;

        /// <summary>
        /// Hodnota přírůstku.
        /// </summary>
        private int mDelayIncrement;

        /// <summary>
        /// Maximální doba čekání v sekundách
        /// </summary>
        int maxRequestDelay;

        /// <summary>
        /// Inicializuje novou instanci třídy pro opětovný dotaz na aktualizovaný stav ověřovacího jetonu.
        /// </summary>
        /// <param name="initialDelay">Hodnota inicializačního zpoždění.</param>
        /// <param name="increment">Hodnota přírůstku.</param>
        /// <param name="maxRequestDelay">Maximální doba čekání v sekundách</param>
        public LinearStatusUpdateCheckStrategy(int initialDelay, int increment, int maxRequestDelay)
            : base(initialDelay)
        {
            // Kept only for ToString, because mCurrentDelay moves away from the start value.
            mStartDelay = initialDelay;
            // The increment is at least one, so the delay always grows and CanWaitMore eventually
            // turns false.
            this.mDelayIncrement = Math.Max(increment, 1);
            this.maxRequestDelay = Math.Max(maxRequestDelay, 2);
        }

        /// <summary>
        /// Aktualizuje aktuální dobu čekání.
        /// </summary>
        public override void UpdateDelay()
        {
            // For example, start 5, increment 5 and limit 20 give 5, 10, 15, 20, then 25 stops.
            // The start value is not clamped, so a start above the limit stops at once.
            mCurrentDelay = mCurrentDelay + mDelayIncrement;
        }

        /// <summary>
        /// Vrací hodnotu určující, zda má být provedena dodatečná žádost o zjištění aktualizace ověřovacího jetonu,
        /// tj. aktuální doba čekání nepřekročila maximální povolenou dobu čekání.
        /// </summary>
        /// <returns>True, pokud může být nastavena / zvětšena doba čekání, jinak False.</returns>
        public override bool CanWaitMore()
        {
            return mCurrentDelay <= maxRequestDelay;
        }

        /// <summary>
        /// Vrací textovou reprezentaci objektu.
        /// </summary>
        /// <returns>Textová reprezentace objektu.</returns>
        public override string ToString()
        {
            return GetType().Name + " (" + mStartDelay + ", " + mDelayIncrement + ", " + maxRequestDelay + ")";
        }
    }

    /// <summary>
    /// Abstraktní strategie pro kontrolu aktualizace ověřovacího jetonu.
    /// </summary>
    public abstract class StatusUpdateCheckStrategy
    {
        /// <summary>
        /// Aktuální doba čekání v sekundách.
        /// </summary>
        protected int mCurrentDelay;

        /// <summary>
        /// Aktualizuje aktuální dobu čekání.
        /// </summary>
        public abstract void UpdateDelay();

        /// <summary>
        /// Vrací hodnotu určující, zda má být provedena dodatečná žádost o zjištění aktualizace ověřovacího jetonu.
        /// </summary>
        /// <returns>True, pokud může být nastavena / zvětšena doba čekání, jinak False.</returns>
        public abstract bool CanWaitMore();

        /// <summary>
        /// Vrací aktuální dobu čekání.
        /// </summary>
        public int CurrentDelay
        {
            get
            {
                return mCurrentDelay;
            }
        }

        /// <summary>
        /// Inicializuje novou instanci třídy pro opětovný dotaz na aktualizovaný stav ověřovacího jetonu.
        /// </summary>
        /// <param name="param">Inicializační parametr.</param>
        public StatusUpdateCheckStrategy(int param)
        {
            // The meaning depends on the subclass: the fixed delay, 1 for the geometric strategy,
            // or the start delay for the linear one.
            mCurrentDelay = param;
        }
    }
}
