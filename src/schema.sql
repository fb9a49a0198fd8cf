-- Schema of the reference content that BrimeDex.APIShared loads through the named SQL of
-- MelneLiaSQL.resx. Ids and indicators are INT, factors and amounts DECIMAL.

DROP TABLE IF EXISTS galritix_uom_type_description;
CREATE TABLE galritix_uom_type_description (
  uom_type_cd INT NOT NULL PRIMARY KEY,
  description VARCHAR(100) NOT NULL
);

DROP TABLE IF EXISTS galritix_master_unit;
CREATE TABLE galritix_master_unit (
  uom_id INT NOT NULL PRIMARY KEY,
  description VARCHAR(100) NOT NULL,
  plural_description VARCHAR(100),
  abbreviation VARCHAR(50),
  plural_abbreviation VARCHAR(50),
  preferred_description VARCHAR(100),
  plural_preferred_description VARCHAR(100),
  stds_org_description VARCHAR(100),
  plural_stds_org_description VARCHAR(100),
  stds_org_abbreviation VARCHAR(50),
  plural_stds_org_abbreviation VARCHAR(50),
  component1_uom_id INT,
  component2_uom_id INT,
  component3_uom_id INT,
  uom_type_cd INT,
  rate_ind INT NOT NULL DEFAULT 0,
  dose_ind INT NOT NULL DEFAULT 0,
  interval_ind INT NOT NULL DEFAULT 0,
  patient_param_req_cd INT NOT NULL DEFAULT 0,
  param_incorp_uom_id INT,
  pediatric_dose_text_ind INT NOT NULL DEFAULT 0,
  comparison_uom_id INT,
  dr2_unit_cd VARCHAR(20),
  poem_unit_cd INT,
  ingredient_strength_uom_id INT,
  dosing_unit_type_cd INT NOT NULL DEFAULT 0
);

DROP TABLE IF EXISTS galritix_uom_conversion;
CREATE TABLE galritix_uom_conversion (
  from_uom_id INT NOT NULL,
  to_uom_id INT NOT NULL,
  conversion_factor DECIMAL(24,12) NOT NULL
);

DROP TABLE IF EXISTS galritix_gen_disp_ingstr_type;
CREATE TABLE galritix_gen_disp_ingstr_type (
  strength_type_cd INT NOT NULL PRIMARY KEY,
  description VARCHAR(100) NOT NULL
);

DROP TABLE IF EXISTS galritix_dose_type;
CREATE TABLE galritix_dose_type (
  dose_type_id INT NOT NULL PRIMARY KEY,
  description VARCHAR(100) NOT NULL,
  legacy_dose_type_cd VARCHAR(10),
  ov_adjustment_ind INT NOT NULL DEFAULT 0
);

DROP TABLE IF EXISTS galritix_frequency_interval;
CREATE TABLE galritix_frequency_interval (
  freq_int_id INT NOT NULL PRIMARY KEY,
  short_description VARCHAR(50) NOT NULL,
  long_description VARCHAR(100) NOT NULL,
  freq_amount INT NOT NULL,
  freq_amount_upper INT NOT NULL,
  int_amount INT,
  int_amount_upper INT,
  int_amount_uom_id INT,
  alternative_expression_id INT,
  doses_per_day DECIMAL(18,6) NOT NULL
);

DROP TABLE IF EXISTS galritix_master_route;
CREATE TABLE galritix_master_route (
  route_id INT NOT NULL PRIMARY KEY,
  short_description VARCHAR(50) NOT NULL,
  long_description VARCHAR(100) NOT NULL,
  adverb VARCHAR(100),
  drcm_route_id VARCHAR(20),
  drcm_screen_route_id VARCHAR(20),
  poem_route_id INT,
  med_route_id INT,
  ov_clinical_route_id INT,
  gcrt VARCHAR(10),
  discretionary_ind INT NOT NULL DEFAULT 0,
  discretionary_admin_text VARCHAR(200),
  valid_cns_route_cd INT,
  continuous_ind INT NOT NULL DEFAULT 0
);

DROP TABLE IF EXISTS galritix_master_route_single_route;
CREATE TABLE galritix_master_route_single_route (
  route_id INT NOT NULL,
  single_route_id INT NOT NULL
);

DROP TABLE IF EXISTS galritix_master_dosage_form;
CREATE TABLE galritix_master_dosage_form (
  dosage_form_id INT NOT NULL PRIMARY KEY,
  short_description VARCHAR(50) NOT NULL,
  long_description VARCHAR(100) NOT NULL,
  rx_uom_id INT
);

DROP TABLE IF EXISTS galritix_master_dosage_form_meddf;
CREATE TABLE galritix_master_dosage_form_meddf (
  dosage_form_id INT NOT NULL,
  med_dosage_form_id INT NOT NULL
);

DROP TABLE IF EXISTS galritix_master_route_dosage_form;
CREATE TABLE galritix_master_route_dosage_form (
  route_id INT NOT NULL,
  dosage_form_id INT NOT NULL,
  verb VARCHAR(50),
  prepositional_phrase VARCHAR(100)
);

DROP TABLE IF EXISTS galritix_custom_attribute_name;
CREATE TABLE galritix_custom_attribute_name (
  attribute_name_id INT NOT NULL PRIMARY KEY,
  description VARCHAR(100) NOT NULL
);

DROP TABLE IF EXISTS galritix_custom_attribute_value;
CREATE TABLE galritix_custom_attribute_value (
  attribute_name_id INT NOT NULL,
  object_id VARCHAR(100) NOT NULL,
  sequence_number INT NOT NULL,
  attribute_value VARCHAR(200),
  attribute_value_description VARCHAR(200)
);

DROP TABLE IF EXISTS galritix_sql_by_account;
CREATE TABLE galritix_sql_by_account (
  account_id INT NOT NULL,
  sql_name VARCHAR(100) NOT NULL,
  sql_text TEXT NOT NULL
);
