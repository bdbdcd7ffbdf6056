/*
 * Reads the walk type of one category walk, chosen by room code and category walk id, from the
 * queue database. The two values are bound as parameters. A failed query is only logged, and the
 * caller still gets an object back.
 */
using System;
using System.Data;

namespace SharedClass.MivoLio
{
    public class SharedCategoryWalk
    {
        private SharedConnectData conn = new SharedConnectData();

        private string walkType;

        public string WalkType { get => walkType; set => walkType = value; }

        public SharedCategoryWalk GetCategoryWalkByRoomCodeAndCategoryWalkId(string roomCode, string categoryWalkId)
        {
            SharedCategoryWalk data = new SharedCategoryWalk();
            try
            {
                this.conn.dataSql = this.conn.PeldevioGetDataSql("SELECT w.walk_type FROM category_walk w WHERE w.room_code=@p0 AND w.category_walk_id=@p1;", roomCode, categoryWalkId);
                // If several rows match, the last one wins. If none match, WalkType stays null.
                foreach (DataRow r in this.conn.dataSql.Rows)
                {
                    data.WalkType = r["walk_type"].ToString();
                }
            }
            catch (Exception ex)
            {
                this.conn.WriteLog(ex.ToString());
            }
            // On failure this is still the new, empty instance, not null.
            return data;
        }
    }
}
