/*
 * Returns the runtime's AppContext to an unconfigured state by reflecting over its private static
 * fields, keeping only the data store entries whose keys the caller names. ResetAppContext runs
 * the steps in order: drop the switches, prune the data store, clear the switch map, zero the int
 * fields of System.AppContextSwitches, then mark defaults as not initialized. GetDataStoreKeys can
 * be called before a reset to capture keys to preserve. Each step returns quietly when a field it
 * looks for is missing or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ProtectionRuntime {
	internal static class AppContextReset {
		internal static void ResetAppContext( IList<string> preserve ) {
			ClearSwitches( );
			RemoveDataStoreEntries( preserve );
			ClearSwitchMap( );
			ResetAppContextSwitches( );
			ResetDefaultsInitialized( );
		}

		private static void ResetAppContextSwitches( ) {
			Type type = typeof( AppContext ).Assembly.GetType( "System.AppContextSwitches" );
			if( type == null ) {
				return;
			}
			// Only int fields are touched; every static non-public int field is set to 0, whatever
			// its name.
			FieldInfo[] fields = type.GetFields( BindingFlags.Static | BindingFlags.NonPublic );
			foreach( FieldInfo fi in fields ) {
				if( fi.FieldType == typeof( int ) ) {
					fi.SetValue( null, 0 );
				}
			}
		}

		private static void ResetDefaultsInitialized( ) {
			FieldInfo field = typeof( AppContext ).GetField( "s_defaultsInitialized", BindingFlags.Static | BindingFlags.NonPublic );
			if( field == null ) {
				return;
			}
			field.SetValue( null, false );
		}

		private static void ClearSwitchMap( ) {
			FieldInfo field = typeof( AppContext ).GetField( "s_switchMap", BindingFlags.Static | BindingFlags.NonPublic );
			if( field == null ) {
				return;
			}
			object switchMap = field.GetValue( null );
			if( switchMap == null ) {
				return;
			}
			MethodInfo clear = field.FieldType.GetMethod( "Clear", BindingFlags.Instance | BindingFlags.Public, null, new Type[ 0 ], null );
			// Clear is looked up on the field's declared type, taking no parameters, and runs
			// while holding the map's own lock.
			lock( switchMap ) {
				clear.Invoke( switchMap, new object[ 0 ] );
			}
		}

		internal static IList<string> GetDataStoreKeys( ) {
			List<string> keys = new List<string>();
			FieldInfo field = typeof( AppContext ).GetField( "s_dataStore", BindingFlags.Static | BindingFlags.NonPublic );
			if( field == null ) {
				return keys;
			}
			Dictionary<string, object> dataStore = (Dictionary<string, object>)field.GetValue( null );
			if( dataStore == null ) {
				return keys;
			}
			lock( dataStore ) {
				for( int index = 0; index < dataStore.Count; index++ ) {
					keys.Add( dataStore.ElementAt( index ).Key );
				}
				return keys;
			}
		}

		private static void RemoveDataStoreEntries( IList<string> group ) {
			FieldInfo field = typeof( AppContext ).GetField( "s_dataStore", BindingFlags.Static | BindingFlags.NonPublic );
			if( field == null ) {
				return;
			}
			Dictionary<string, object> dataStore = (Dictionary<string, object>)field.GetValue( null );
			if( dataStore == null ) {
				return;
			}
			lock( dataStore ) {
				// Walking from the end lets removals leave lower indexes untouched; with keys a,
				// b, c and group [b], c and a are removed and only b stays. Keys match by exact,
				// case-sensitive string equality.
				for( int index = dataStore.Count - 1; index >= 0; index-- ) {
					string key = dataStore.ElementAt( index ).Key;
					if( !group.Contains( key ) ) {
						dataStore.Remove( key );
					}
				}
			}
		}

		private static void ClearSwitches( ) {
			FieldInfo field = typeof( AppContext ).GetField( "s_switches", BindingFlags.Static | BindingFlags.NonPublic );
			if( field == null ) {
				return;
			}
			lock( field ) {
				field.SetValue( null, null );
			}
		}
	}
}
