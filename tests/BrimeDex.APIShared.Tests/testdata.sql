-- Test data of our own for the schema in src/schema.sql.

INSERT INTO galritix_uom_type_description VALUES
 (1,'Weight'),(2,'Volume'),(3,'Time'),(4,'Quantity'),(5,'Length'),(6,'Area'),(7,'Concentration');

INSERT INTO galritix_master_unit (uom_id, description, plural_description, abbreviation, plural_abbreviation,
  preferred_description, plural_preferred_description, stds_org_abbreviation, component1_uom_id, component2_uom_id,
  uom_type_cd, rate_ind, dose_ind, interval_ind, patient_param_req_cd, param_incorp_uom_id, comparison_uom_id,
  dr2_unit_cd, poem_unit_cd, ingredient_strength_uom_id, dosing_unit_type_cd) VALUES
 (367,'milligram','milligrams','mg','mg','milligram','milligrams','mg',367,NULL,1,0,0,0,0,NULL,368,'MG',1,1,1),
 (368,'gram','grams','g','g','gram','grams','g',368,NULL,1,0,0,0,0,NULL,NULL,'GM',2,2,1),
 (372,'microgram','micrograms','mcg','mcg','microgram','micrograms','mcg',372,NULL,1,0,0,0,0,NULL,368,'MCG',3,3,1),
 (424,'nanogram','nanograms','ng','ng','nanogram','nanograms',NULL,424,NULL,1,0,0,0,0,NULL,368,NULL,NULL,NULL,1),
 (168,'kilogram','kilograms','kg','kg','kilogram','kilograms',NULL,168,NULL,1,0,0,0,0,NULL,368,'KG',NULL,NULL,1),
 (200,'pound','pounds','lb','lbs','pound','pounds',NULL,200,NULL,1,0,0,0,0,NULL,368,NULL,NULL,NULL,0),
 (203,'grain','grains','gr','gr','grain','grains',NULL,203,NULL,1,0,0,0,0,NULL,368,NULL,NULL,NULL,0),
 (837,'gram of carbohydrate','grams of carbohydrate','g carb','g carb','gram of carbohydrate','grams of carbohydrate',NULL,837,NULL,1,0,0,0,0,NULL,NULL,NULL,NULL,NULL,0),
 (380,'milliliter','milliliters','mL','mL','milliliter','milliliters','mL',380,NULL,2,0,0,0,0,NULL,NULL,'ML',5,5,1),
 (381,'liter','liters','L','L','liter','liters',NULL,381,NULL,2,0,0,0,0,NULL,380,NULL,NULL,NULL,1),
 (482,'each','each','ea','ea','each','each',NULL,482,NULL,4,0,0,0,0,NULL,NULL,'EA',NULL,NULL,2),
 (161,'dose','doses','dose','doses','dose','doses',NULL,161,NULL,4,0,1,0,0,NULL,NULL,NULL,NULL,NULL,2),
 (483,'tablet','tablets','tab','tabs','tablet','tablets',NULL,483,NULL,4,0,0,0,0,NULL,482,'EA',7,NULL,2),
 (484,'capsule','capsules','cap','caps','capsule','capsules',NULL,484,NULL,4,0,0,0,0,NULL,482,'EA',7,NULL,2),
 (166,'lesion','lesions','lesion','lesions','lesion','lesions',NULL,166,NULL,4,0,0,0,0,NULL,NULL,NULL,NULL,NULL,0),
 (405,'minute','minutes','min','min','minute','minutes',NULL,405,NULL,3,0,0,1,0,NULL,NULL,NULL,NULL,NULL,0),
 (412,'second','seconds','sec','sec','second','seconds',NULL,412,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (410,'hour','hours','hr','hrs','hour','hours',NULL,410,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (133,'day','days','day','days','day','days',NULL,133,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (135,'week','weeks','wk','wks','week','weeks',NULL,135,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (141,'month','months','mo','mos','month','months',NULL,141,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (143,'year','years','yr','yrs','year','years',NULL,143,NULL,3,0,0,1,0,NULL,405,NULL,NULL,NULL,0),
 (164,'square meter','square meters','m2','m2','square meter','square meters',NULL,164,NULL,6,0,0,0,0,NULL,NULL,NULL,NULL,NULL,0),
 (831,'1.73 square meters','1.73 square meters','1.73 m2','1.73 m2','1.73 square meters','1.73 square meters',NULL,831,NULL,6,0,0,0,0,NULL,NULL,NULL,NULL,NULL,0),
 (186,'square centimeter of lesion','square centimeters of lesion','cm2 lesion','cm2 lesion','square centimeter of lesion','square centimeters of lesion',NULL,186,NULL,6,0,0,0,0,NULL,NULL,NULL,NULL,NULL,0),
 (901,'milligram per kilogram','milligrams per kilogram','mg/kg','mg/kg','milligram/kilogram','milligrams/kilogram',NULL,367,168,7,0,0,0,1,367,NULL,NULL,NULL,NULL,1),
 (906,'microgram per kilogram','micrograms per kilogram','mcg/kg','mcg/kg','microgram/kilogram','micrograms/kilogram',NULL,372,168,7,0,0,0,1,372,NULL,NULL,NULL,NULL,1),
 (902,'milligram per square meter','milligrams per square meter','mg/m2','mg/m2','milligram/square meter','milligrams/square meter',NULL,367,164,7,0,0,0,2,367,NULL,NULL,NULL,NULL,1),
 (907,'milligram per 1.73 square meters','milligrams per 1.73 square meters','mg/1.73 m2','mg/1.73 m2','milligram/1.73 square meters','milligrams/1.73 square meters',NULL,367,831,7,0,0,0,5,367,NULL,NULL,NULL,NULL,1),
 (909,'tablet per kilogram','tablets per kilogram','tab/kg','tabs/kg','tablet/kilogram','tablets/kilogram',NULL,483,168,7,0,0,0,1,483,NULL,NULL,NULL,NULL,2),
 (903,'milligram per milliliter','milligrams per milliliter','mg/mL','mg/mL','milligram/milliliter','milligrams/milliliter',NULL,367,380,7,0,0,0,0,NULL,NULL,NULL,NULL,NULL,1),
 (904,'gram per liter','grams per liter','g/L','g/L','gram/liter','grams/liter',NULL,368,381,7,0,0,0,0,NULL,NULL,NULL,NULL,NULL,1),
 (905,'milligram per day','milligrams per day','mg/day','mg/day','milligram/day','milligrams/day',NULL,367,133,7,1,0,0,0,NULL,NULL,NULL,NULL,NULL,1);

INSERT INTO galritix_uom_conversion VALUES
 (368,367,1000),(368,372,1000000),(368,424,1000000000),(168,368,1000),(200,368,453.59237),
 (381,380,1000),(483,482,1),(484,482,1),
 (410,405,60),(133,405,1440),(135,405,10080),(141,405,43200),(143,405,525600),(405,412,60),
 (837,368,-1);

INSERT INTO galritix_gen_disp_ingstr_type VALUES
 (0,'Not Specified'),(1,'Base'),(2,'Elemental'),(3,'Base plus Salt'),(4,'Component');

INSERT INTO galritix_dose_type VALUES
 (1,'Loading','L',1),(2,'Maintenance','M',0),(3,'Post Dialysis','PD',1),(6,'Test','T',0),(7,'Single','S',0);

INSERT INTO galritix_frequency_interval VALUES
 (63,'ONCE','once',1,1,NULL,NULL,NULL,NULL,1),
 (97,'UD','per package instructions',0,0,NULL,NULL,NULL,NULL,0),
 (1,'QD','1 time daily',1,1,1,1,133,NULL,1),
 (2,'BID','2 times daily',2,2,1,1,133,NULL,2),
 (3,'TID','3 times daily',3,3,1,1,133,NULL,3),
 (4,'Q6H','every 6 hours',1,1,6,6,410,NULL,4),
 (5,'Q4-6H','every 4 to 6 hours',1,1,4,6,410,NULL,6),
 (8,'Q12H','every 12 hours',1,1,12,12,410,2,2),
 (9,'Q3D','every 3 days',1,1,3,3,133,NULL,0.333333),
 (10,'QW','1 time weekly',1,1,1,1,135,NULL,0.142857);

INSERT INTO galritix_master_route VALUES
 (194,'IV','intravenous','intravenously','IV',NULL,4,4,194,'I',0,NULL,1,1),
 (212,'PO','oral','orally','PO',NULL,1,1,212,'O',0,NULL,1,0),
 (215,'EN','enteral',NULL,'EN',NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,0),
 (220,'TOP','topical',NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,NULL,NULL,0),
 (230,'IV/PO','intravenous or oral','intravenously or orally',NULL,NULL,NULL,NULL,NULL,NULL,1,'give intravenously or by mouth',NULL,0),
 (231,'IVP','intravenous push','by intravenous push','IVP','IV',NULL,NULL,NULL,NULL,0,NULL,NULL,0),
 (240,'SC','subcutaneous','subcutaneously','SC','ZZ',NULL,NULL,NULL,NULL,0,NULL,NULL,0);

INSERT INTO galritix_master_route_single_route VALUES (230,194),(230,212);

INSERT INTO galritix_master_dosage_form VALUES
 (10,'tab','tablet',483),(11,'cap','capsule',484),(12,'soln','solution',380),(13,'inj','injection',NULL);

INSERT INTO galritix_master_dosage_form_meddf VALUES (10,3),(10,1),(11,5),(12,7);

INSERT INTO galritix_master_route_dosage_form VALUES
 (212,10,'take','by mouth'),(212,11,'take','by mouth'),(212,12,'drink',NULL),
 (194,12,'infuse','into a vein'),(194,13,'inject','into a vein');

INSERT INTO galritix_custom_attribute_name VALUES (1,'Storage Temperature'),(2,'Shelf Life'),(3,'Color');

INSERT INTO galritix_custom_attribute_value VALUES
 (1,'GALRITIX.DOSEFRM+10',1,'Room temperature','20 to 25 C'),
 (3,'GALRITIX.DOSEFRM+10',2,'White',NULL),
 (2,'GALRITIX.DOSEFRM+11',1,'24 months',NULL),
 (9,'GALRITIX.DOSEFRM+11',2,'Blue',NULL),
 (1,'GALRITIX.CLINRT+194',1,'Refrigerated',NULL);

INSERT INTO galritix_sql_by_account VALUES
 (7,'DoseType_LoadAll','SELECT dose_type_id, CONCAT(''Client 7 '', description), legacy_dose_type_cd, ov_adjustment_ind FROM {0}');
