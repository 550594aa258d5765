/*
 * Builds prediction models from JSON text written into the code instead of fetching them from a
 * server, so screens can be filled without a network. One method returns a single model and the
 * other a list. Each picks its model class from a PredictionModelType value and deserializes fixed
 * strings with Newtonsoft Json.NET, which accepts the single-quoted property names used here. Both
 * methods are static and share no state, so each call builds fresh objects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace PredictionModels
{
    public static class FillJsonOffline
    {
        /// <summary>
        /// Selects the model class and sample data the two methods produce; the values are tested
        /// one by one in if chains, so a member without a branch falls through to the starting
        /// value.
        /// </summary>
        public enum PredictionModelType
        {
            Mine,
            Math,
            Leaderboard,
            Count,
            Most,
            Event
        }
        
       public static PredictionBaseModel fillJson(PredictionModelType predictionModelType)
        {
          
            // Starts as a bare base model, which is what Event gets back. Mine, Math and
            // Leaderboard replace it with an empty instance of their subclass, while Count and
            // Most read fixed counts.
            var predictionBaseModel = new PredictionBaseModel();
            if (predictionModelType == PredictionModelType.Mine)
            {
                predictionBaseModel = new PredictionMineModel();

                
            }
            else if (predictionModelType == PredictionModelType.Math)
            {
                predictionBaseModel = new PredictionMatchModel();
              
            }
            else if (predictionModelType == PredictionModelType.Leaderboard)
            {
                predictionBaseModel = new PredictionLeaderboardModel();


            }
            else if (predictionModelType == PredictionModelType.Count)
            {
                // Gives a model whose matchCount is 5 and totalPredicted is 64; the Most branch
                // reads the same string into its own class.
                predictionBaseModel =
                    JsonConvert.DeserializeObject<PredictionCountModel>(
                        "{'matchCount':5,'totalPredicted':64}");


            }
            else if (predictionModelType == PredictionModelType.Most)
            {
                predictionBaseModel =
                    JsonConvert.DeserializeObject<MostPredictionModel>(
                        "{'matchCount':5,'totalPredicted':64}");

                
            }
         
            return predictionBaseModel;
        }

       public static List<PredictionBaseModel> fillListJson(PredictionModelType predictionModelType)
        {
           
            var predictionBaseModels = new List<PredictionBaseModel>();
            if (predictionModelType == PredictionModelType.Mine)
            {
                // Adds one record. NullValueHandling.Ignore skips the null result and point
                // fields, so those properties keep the model class's own defaults instead of being
                // set to null.
                predictionBaseModels.Add(JsonConvert.DeserializeObject<PredictionMineModel>("{'title':'Iran Vs Spain','occurrenceDate':1529152745,'homeClubId':1,'homeClubName':'Iran','homeClubPredictedScore':0,'homeClubResultScore':null,'awayClubId':3,'awayClubName':'brazil','awayClubPredictedScore':2,'awayClubResultScore':null,'series':1,'point':null}", new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
              
            }
            else if (predictionModelType == PredictionModelType.Math)
            {

                // Always yields ten matches. Indexes 0, 1 and 3 replace the default string with
                // records whose Id is 1, 2 and 3, while index 2 and indexes 4 through 9 keep the
                // default with Id 0, so seven entries share Id 0.
                for (int i = 0; i < 10; i++)
                {
                    string json =
                        "{'Id':0,'IsPredicted':false,'EventId':1,'EventTitle':'جام جهانی','Title':'Iran Vs Spain','HomeClubId':1,'HomeClubName':'Iran','AwayClubId':3,'AwayClubName':'brazil','Description':null,'Thumbnail':null,'Image':null,'Prioriry':null,'OccurrenceDate':1527206400}";
                    if (i == 0)
                    {
                        json =
 "{'Id':1,'IsPredicted':false,'EventId':1,'EventTitle':'جام جهانی','Title':'argentina Vs japan','HomeClubId':0,'HomeClubName':'argentina','AwayClubId':3,'AwayClubName':'japan','Description':null,'Thumbnail':null,'Image':null,'Prioriry':null,'OccurrenceDate':1527472800}";

                    }else if (i == 1)
                    {

                        json =
                            "{'Id':2,'IsPredicted':false,'EventId':1,'EventTitle':'جام جهانی','Title':'england Vs germany','HomeClubId':1,'HomeClubName':'england','AwayClubId':4,'AwayClubName':'germany','Description':null,'Thumbnail':null,'Image':null,'Prioriry':null,'OccurrenceDate':1527984000}";

                    }else if(i==3)
                    {

                        json =
                            "{'Id':3,'IsPredicted':false,'EventId':1,'EventTitle':'جام جهانی','Title':'england Vs germany','HomeClubId':2,'HomeClubName':'england','AwayClubId':5,'AwayClubName':'germany','Description':null,'Thumbnail':null,'Image':null,'Prioriry':null,'OccurrenceDate':1526917371}";

                    }
                    // Each pass deserializes a new object, so the seven default entries are
                    // separate instances with equal data.
                    predictionBaseModels.Add(JsonConvert.DeserializeObject<PredictionMatchModel>(json));
                }
            }
            else if (predictionModelType == PredictionModelType.Leaderboard)
            {
                
            }
            else if (predictionModelType == PredictionModelType.Count)
            {
                // The list form carries matchCount 2, unlike the 5 in the single-model method.
                predictionBaseModels.Add(JsonConvert.DeserializeObject<PredictionCountModel>(
                            "{'matchCount':2,'totalPredicted':64}"));
                  
                

            }
            else if (predictionModelType == PredictionModelType.Most)
            {
                // Builds three results between the same two clubs, each with occurrence 3; only
                // the scores differ: 1–1, 2–1 and 3–4 for indexes 0, 1 and 2.
                for (int i = 0; i < 3; i++)
                {
                    string json =
                        "{'homeClubId':1,'homeClubName':'Iran','homeClubScore':1,'awayClubId':2,'awayClubName':'Morocco','awayClubScore':1,'occurrence':3}";
                    if (i == 1)
                    {
                        json =
  "{'homeClubId':1,'homeClubName':'Iran','homeClubScore':2,'awayClubId':2,'awayClubName':'Morocco','awayClubScore':1,'occurrence':3}";

                    }else if (i == 2)
                    {

                        json =
                            "{'homeClubId':1,'homeClubName':'Iran','homeClubScore':3,'awayClubId':2,'awayClubName':'Morocco','awayClubScore':4,'occurrence':3}";
                    }
                    predictionBaseModels.Add(JsonConvert.DeserializeObject<MostPredictionModel>(json));
                    
                }

            }


            // Leaderboard and Event give back an empty list.
            return predictionBaseModels;
        }
    }
}
