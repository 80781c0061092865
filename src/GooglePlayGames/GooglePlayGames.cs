namespace GooglePlayGames
{
}
namespace GooglePlayGames.BasicApi{
}
