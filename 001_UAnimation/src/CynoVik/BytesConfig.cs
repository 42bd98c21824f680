// Binary config tables. Sound.cs imports the namespace; nothing in it is used there.
namespace BytesConfig
{
}
