namespace EAT
{
}
