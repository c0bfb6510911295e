// Only named by the using directives of MonsterView and MonsterSprite, which call nothing in it.
namespace TreeExtensions
{
}
