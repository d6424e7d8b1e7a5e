/*
 * Links a social-network id to a game user id with the display name, photo URL and email, as
 * exchanged with the cloud.
 */
namespace Welrinor.Dalmelix
{
    public class DalmelixSocialMap : BaseModel
    {
        public string SocialId { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string PhotoUrl { get; set; }
        public string Email { get; set; }

        public bool IsSame(DalmelixSocialMap map)
        {
            // A null argument gives false; otherwise the five string fields are compared by value,
            // and DateUpdated is ignored.
            if (map == null && this != null)
            {
                return false;
            }
            return SocialId == map.SocialId && UserId == map.UserId && Name == map.Name && Email == map.Email && PhotoUrl == map.PhotoUrl;
        }

        public override string ToString()
        {
            return string.Format("[DalmelixSocialMap: SocialId={0}, UserId={1}, Name={2}, PhotoUrl={3}, Email={4}]", SocialId, UserId, Name, PhotoUrl, Email);
        }
    }
}
