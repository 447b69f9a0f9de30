using System;

internal sealed class CommandInfo
{
	public string Name;

	private readonly Action<IAccessPolicy, CommandArgs> handler;

	public AccessFlags RequiredAccess;

	public string Route;

	public CommandInfo(string name, AccessFlags requiredAccess, Action<IAccessPolicy, CommandArgs> handler, string route)
	{
		this.Name = name;
		this.handler = handler;
		this.RequiredAccess = requiredAccess;
		this.Route = route;
	}

	public void Execute(IAccessPolicy policy, string argument)
	{
		if (!policy.Permits(RequiredAccess))
		{
			policy.ReportDenied(StringResolver.GetString(-1079764539));
		}
		else
		{
			if (handler == null)
			{
				return;
			}
			CommandArgs args = new CommandArgs();
			args.SetArgument(argument);
			handler(policy, args);
		}
	}
}
