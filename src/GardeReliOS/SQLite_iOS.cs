/*
 * Registered through DependencyService as the iOS ISQLite; each GetConnection call opens a new
 * connection to Telephone.db3 in the app's personal folder.
 */
using System;
using System.IO;
using GardeRel;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(GardeReliOS.SQLite_iOS))]
namespace GardeReliOS
{
    public class SQLite_iOS : ISQLite
    {
        public SQLiteConnection GetConnection()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Telephone.db3");
            return new SQLiteConnection(path);
        }
    }
}
