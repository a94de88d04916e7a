/*
 * Base substitution hook: substitute returns its input unchanged unless a subclass overrides it.
 */
namespace spell
{
	public class VariableSubstitute
	{
		public virtual string substitute(string inStr)
		{
			return inStr;
		}
	}
}
