/*
 * Builds one SetTicketPriceWinBonus request carrying a club Guid plus two maps, ticket prices and
 * win bonuses, each re-keyed from CompetitiveType to int before sending.
 */
using UnityEngine;
using NetworkCommunicationData;
using System.Collections.Generic;
using System;


public class SetTicketPriceRequestObject : BaseRequestObject
{
    public SetTicketPriceRequestObject(Params args, ResultCallback callback)
    {
        CommunicationData = new NetworkCommunicationModel("SetTicketPriceWinBonus");

        CommunicationData.AddValueData("clubID", args.clubID);

        // Casting to int sends the enum's underlying value, so a type valued 2 becomes key 2;
        // distinct source keys stay distinct, so Add never throws on duplicates.
        var ticketPrice = new Dictionary<int, int>();
        // A null ticketPrice or winBonus dictionary throws here.
        foreach (var param in args.ticketPrice)
        {
            ticketPrice.Add((int)param.Key, param.Value);
        }

        var winBonus = new Dictionary<int, int>();
        foreach (var param in args.winBonus)
        {
            winBonus.Add((int)param.Key, param.Value);
        }

        CommunicationData.AddValueData("TicketPrice", ticketPrice);
        CommunicationData.AddValueData("WinBonus", winBonus);

        SetupCallback(callback);
    }

    public struct Params
    {
        public Guid clubID;
        public Dictionary<CompetitiveType, int> ticketPrice;
        public Dictionary<CompetitiveType, int> winBonus;
    }
}
