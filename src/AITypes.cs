// Imported by CrabAI and Generator with "using static"; neither uses a member of it yet.
public static class AITypes
{
}
