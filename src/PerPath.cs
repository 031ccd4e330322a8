/*
 * Builds file paths under four persistent subfolders for deal databases, saves, stats and user
 * data. The static constructor resolves the folders on first use and creates any that are missing
 * at that time.
 */
using UnityEngine;
using System.IO;


namespace Solitaire
{
	public static class PerPath
	{
		static readonly string _dealDBDir;
		static readonly string _saveDir;
		static readonly string _statDir;
		static readonly string _userDir;


		static PerPath()
		{
			_dealDBDir = P( "DealDB/" );
			_saveDir = P( "Save/" );
			_statDir = P( "Stat/" );
			_userDir = P( "User/" );

			CreateDirectory( _dealDBDir );
			CreateDirectory( _saveDir );
			CreateDirectory( _statDir );
			CreateDirectory( _userDir );
		}

		static string P( string subFolder )
		{
			return FileHelper.GetPersistentPath( subFolder );
		}

		// build path
		static string C( string dir, string fileName )
		{
			// Joins with no separator, so it relies on each folder string ending in a slash.
			return SB.Inst.Append( dir ).Append( fileName ).ToString();
		}

		public static string GetDealDBPath( string fileName )
		{
			return C( _dealDBDir, fileName );
		}

		public static string GetSavePath( string saveFileName )
		{
			return C( _saveDir, saveFileName );
		}

		public static string GetStatPath( string dbName )
		{
			// For dbName "daily" this gives the Stat folder followed by "stat_daily.dat".
			return C( _statDir, "stat_"+dbName +".dat" );
		}

		public static string GetUserSavePath()
		{
			return C( _userDir, "save.dat" );
		}

		static void CreateDirectory( string dir )
		{
			if( ! Directory.Exists( dir ) ) Directory.CreateDirectory( dir );
		}
	}
}
