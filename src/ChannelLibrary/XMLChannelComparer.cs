namespace ChannelLibrary
{
    // Program creates these two; nothing in the program compares with them yet.
    public class XMLChannelComparer
    {
    }

    public class XMLChannelComparer2
    {
    }
}
