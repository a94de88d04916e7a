namespace Spell.Logger
{
    /// <summary>
    /// Each registered appender gets every event that passes the logger's level filter.
    /// </summary>
    public  abstract class Appender
    {
       public abstract void writeEvent(Event ev);
    }
}
