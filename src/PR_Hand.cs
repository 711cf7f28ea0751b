/*
 * Lays out the hand cards in a fanned row every frame. It keeps the view list and the model Hand
 * in the same order, with each card's HandIndex equal to its position.
 */
using System.Collections.Generic;
using UnityEngine;

public class PR_Hand : MonoBehaviour
{
    public List<PR_Card> cardsInHand = new List<PR_Card>();
    public Transform[] cardLocations;
    public float maximumDistance = 3;
    public Hand hand;
    float cardDisplacement = 0.9f;
    private float heightDifference = 0.4f;

    public void Initialize()
    {
        hand = new Hand();
        for (int i = 0; i < cardsInHand.Count; i++)
        {
            cardsInHand[i].Card.HandIndex = i;
            hand.cards.Add(cardsInHand[i].Card);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        int cardCount = cardsInHand.Count;
        // If there are 2 or less, no reduction of the displacement
        float displacement = cardDisplacement - 0.08f * Mathf.Clamp(cardCount - 2, 0, 15);
        
        // Cards beyond the number of locations are logged and left out of the layout.
        if (cardCount > cardLocations.Length)
        {
            Debug.LogError("No place for cards!");
            cardCount = cardLocations.Length;
        }

        // With 4 cards, displacement is 0.74 and offset 1.48, so refX runs 1.48, 0.74, 0, -0.74.
        // That puts the cards at x offsets -1.48, -0.74, 0, 0.74, and each later card sits 0.4
        // higher in y.
        float offset = (cardCount * displacement) / 2;

        for (int i = 0; i < cardCount; i++)
        {
            float refX = -offset + (cardCount - i) * displacement;
            cardLocations[i].position = transform.position - new Vector3(refX, 
                i * -heightDifference, 0);
            
            cardsInHand[i].SetTargetHand(cardLocations[i]);  
        }

    }

    public void RemoveCard(PR_Card card)
    {
        cardsInHand.Remove(card);
        hand.cards.Remove(card.Card);
        // Renumbers the remaining cards so each HandIndex matches its new position.
        for (int i = 0; i < hand.cards.Count; i++)
        {
            hand.cards[i].HandIndex = i;
        }
    }

    public void AddCard(PR_Card card)
    { 
        // When every location is taken, the card is not added at all.
        if (cardsInHand.Count < cardLocations.Length)
        { 
            card.Card.HandIndex = cardsInHand.Count; 
            cardsInHand.Add(card);
            hand.cards.Add(card.Card);
        }
    }
}
