/*
 * Treats any response status whose integer value is positive as success.
 */
namespace GooglePlayGames.BasicApi
{
    public class CommonTypesUtil {
        public static bool StatusIsSuccess(ResponseStatus status) {
            return (int) status > 0;
        }
    }
}
