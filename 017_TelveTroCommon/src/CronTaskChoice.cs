/*
 * Fixes CronTask's one-shot flag: CronTaskOneShot is spent after one Fire, while CronTaskChime can
 * fire again.
 */
namespace TelveTro.Common
{
    public abstract class CronTaskOneShot : CronTask
    {
        protected CronTaskOneShot()
            : base(true) { }
    }


    public abstract class CronTaskChime : CronTask
    {
        protected CronTaskChime()
            : base(false) { }
    }
}
