/*
 * Contract whose implementers return a SQLite connection for database access.
 */
using SQLite;

namespace GardeRel
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
