// Stand-in for the GameAnalytics Unity SDK (GA.API.Design). There is no server: a design event is
// printed to standard output instead of being sent.
using System;

public class GA {
	public static readonly GA_API API = new GA_API();
}

public class GA_API {
	public readonly GA_Design Design = new GA_Design();
}

public class GA_Design {
	public void NewEvent( string _eventName ) {
		Console.WriteLine( "[GA] design event: " + _eventName );
	}
}
