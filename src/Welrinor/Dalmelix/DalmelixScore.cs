/*
 * One user's score on one level, as exchanged with the cloud, plus a helper that builds composite
 * lookup keys.
 */
namespace Welrinor.Dalmelix
{
    public class DalmelixScore : BaseModel
    {
        public long LevelId { get; set; }
        public string UserId { get; set; }
        public long ScoreValue { get; set; }

        /// <summary>
        /// Joins the two ids with DELIM, so "g1" and "u1" give "g1|||||u1".
        /// </summary>
        public static string GetKey(string gameId, string userId)
        {
            return gameId + DELIM + userId;
        }

        public override string ToString()
        {
            return string.Format("[DalmelixScore: LevelId={0}, UserId={1}, ScoreValue={2}]", LevelId, UserId, ScoreValue);
        }
    }
}
