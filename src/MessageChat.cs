/*
 * Builds dealer chat lines by placing a colored rich-text user name between a randomly chosen
 * fixed opening and ending.
 */
using System;
using System.Collections.Generic;

public class MessageChatDealer
{
    public static List<ChatDealer> chatList;
    static MessageChatDealer() {
        
        List<ChatDealer> temp = new List<ChatDealer>();
        temp.Add(new ChatDealer("Cảm ơn", "ạ"));
        temp.Add(new ChatDealer("Chúc", "may mắn"));
        temp.Add(new ChatDealer("Cố lên", string.Empty));
        chatList = temp;
    }


    public static string getRandomChatDealer(string userName)
    {
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        return chatList[UnityEngine.Random.Range(0, chatList.Count)].getChatDealer(userName);
    }

}

public class ChatDealer
{
    string FrontText;
    string BehindText;

    public ChatDealer(string front, string behind)
    {
        this.FrontText = front;
        this.BehindText = behind;
    }

    public string getChatDealer(string userName)
    {
        // An empty ending leaves a trailing space, e.g. "Cố lên <color=#57b1df>X</color> ".
        return this.FrontText + " <color=#57b1df>"+userName+"</color> " + this.BehindText;
    }
}
